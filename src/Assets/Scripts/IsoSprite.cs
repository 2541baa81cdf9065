using UnityEngine;

/*
 * The class that needs to be added to a sprite game object
 */

[ExecuteInEditMode()]
[SelectionBase]
public class IsoSprite : MonoBehaviour {
	public float width = 2;
	public float depth = 2;
	public float height = 2;
	
	public float alpha = 1;
	public float scale = 1;
	public float offsetX;
	public float offsetY;
	public float hover;
	public bool snap = true;
	
	/// <summary>
	/// Only the setter applies the uniform scale to the transform. Writing the field directly does
	/// not.
	/// </summary>
	public float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
	
	void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update () {
		// Outside play mode the shared color is left alone.
		if (Application.isPlaying)
			renderer.material.color = new Color(1, 1, 1, alpha);
		// Runs in edit mode too, so y is always forced to hover.
		transform.position = new Vector3(transform.position.x, hover, transform.position.z);
	}
}
