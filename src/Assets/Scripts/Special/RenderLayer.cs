/*
 * On Awake, also in the editor, copies layerName onto the sorting layer of this object's
 * MeshRenderer and ParticleSystem renderer, whichever exist.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderLayer : MonoBehaviour
{
	public string	layerName	= "Default";
	
	void Awake()
	{
		UpdateLayer();
	}
	
	public void UpdateLayer()
	{
		MeshRenderer mr = GetComponent< MeshRenderer >();
		
		if( mr != null )
		{
			mr.sortingLayerName	= layerName;
			Debug.Log( "Setting sorting layer name: " + layerName + " on: " + mr  );
		}
		
		ParticleSystem ps = GetComponent< ParticleSystem >();
		
		if( ps != null )
		{
			ps.renderer.sortingLayerName	= layerName;
		}
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
