/*
 * Builds a three-quad mesh (a floor and two upright faces sharing its front and left edges) and
 * sends a sprite's texture and sub-rectangle to a custom shader. SetDimension rebuilds and assigns
 * the mesh and turns shadows off. It creates a material only when the renderer has none.
 * UpdateSprite repeats just the sprite-to-material step on that existing material.
 */
using UnityEngine;


[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
[ExecuteInEditMode]
public class IsoSpriteNew: MonoBehaviour {

	Mesh mesh;
	
	void Awake()
	{													  

	}

	// Use this for initialization
	void Start () {
		SetDimension(1,1,1);
	}

	public Sprite sprite;

	public void SetDimension(float width, float height, float depth)
	{
		if(mesh == null)
		{
			mesh = new Mesh();
		}
		mesh.Clear();
		// There are four floor corners at y = 0 and three raised corners; no face uses the raised
		// corner at (0, height, 0), so it is left out.
		mesh.vertices=new Vector3[]
		{
			new Vector3(0,0,0),
			new Vector3(0,0,-depth),
			new Vector3(-width,0,-depth),
			new Vector3(-width,0,0),
			new Vector3(0,height,-depth),
			new Vector3(-width,height,-depth),
			new Vector3(-width,height,0)
		};
		mesh.uv=new Vector2[]
		{
			new Vector3(0,0),
			new Vector3(0,1),
			new Vector3(1,1),
			new Vector3(1,0),
			new Vector3(0,1),
			new Vector3(1,1),
			new Vector3(1,0),
		};
		// Indices 0-3 form the floor, 1-2-5-4 the face at z = -depth, and 3-2-5-6 the face at x =
		// -width.
		mesh.triangles=new int[]
		{
			0,1,2,
			0,2,3,
			
			1,5,2,
			1,4,5,
			
			3,2,5,
			3,5,6
		};
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;

		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.castShadows = false;
		mr.receiveShadows = false;

		// An existing sharedMaterial is left alone because it is shared by every renderer that
		// uses it.
		if(mr.sharedMaterial == null)
		{
			mr.sharedMaterial = new Material(Shader.Find("Custom/test"));
			if(sprite != null)
			{
				mr.sharedMaterial.mainTexture=sprite.texture;
				
				// These bounds are the sprite rect in 0..1 texture space; e.g. x = 64 and width 32
				// on a 256-wide texture give _Left 0.25 and _Right 0.375.
				mr.sharedMaterial.SetFloat("_Left",sprite.textureRect.x/sprite.texture.width);
				mr.sharedMaterial.SetFloat("_Right",(sprite.textureRect.x+sprite.textureRect.width)/sprite.texture.width);
				mr.sharedMaterial.SetFloat("_Top",sprite.textureRect.y/sprite.texture.height);
				mr.sharedMaterial.SetFloat("_Bottom",(sprite.textureRect.y+sprite.textureRect.height)/sprite.texture.height);
			}
		}
	}

	void Update()
	{
			
	}

	public void UpdateSprite()
	{
		if(sprite != null)
		{
			MeshRenderer mr = GetComponent<MeshRenderer>();
			mr.sharedMaterial.mainTexture=sprite.texture;
			mr.sharedMaterial.SetFloat("_Left",sprite.textureRect.x/sprite.texture.width);
			mr.sharedMaterial.SetFloat("_Right",(sprite.textureRect.x+sprite.textureRect.width)/sprite.texture.width);
			mr.sharedMaterial.SetFloat("_Top",sprite.textureRect.y/sprite.texture.height);
			mr.sharedMaterial.SetFloat("_Bottom",(sprite.textureRect.y+sprite.textureRect.height)/sprite.texture.height);
		}
	}
}
