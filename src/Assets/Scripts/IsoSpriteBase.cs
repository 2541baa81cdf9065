using UnityEngine;

/*
 * The class that does the mesh generation
 */

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class IsoSpriteBase : MonoBehaviour {
	private Mesh mesh;
    
    void Awake()
    {
        
    }	// Use this for initialization
	void Start () {
	
	}
	
	public void SetDimension(float width, float height, float depth)
	{
		// The mesh is reused across calls. Clear drops the previous data before new arrays are
		// set.
		if (mesh == null)
		{
			mesh = new Mesh();
		}
		mesh.Clear();
		
		// Seven vertices: the three bottom ones join the top quad's back and right corners, so
		// those corners are shared.
		mesh.vertices = new Vector3[] {
			
			//Top quad
			new Vector3(0, height, 0),
			new Vector3(0, height, depth),
			new Vector3(width, height, depth),
			new Vector3(width, height, 0),
			
			//Bottom verts
			new Vector3(0, 0, depth),	//4
			new Vector3(width, 0, depth),
			new Vector3(width, 0, 0)	//6
		};
		
		mesh.uv = new Vector2[] {
			//Top quad
			new Vector3(0,0), //0
			new Vector3(0,1), //1
			new Vector3(1,1), //2
			new Vector3(1,0), //3
			
			//Bottom verts
			new Vector3(0,1), //4
			new Vector3(1,1), //5
			new Vector3(1,0)  //6
		};
		
		// Only the top, back (z = depth) and right (x = width) faces get triangles.
		mesh.triangles = new int[] {
			0, 1, 2,	//Top quad
			0, 2, 3,
			1, 5, 2,	//Back quad
			1, 4, 5,
			3, 2, 5,	//Right quad
			3, 5, 6
		};
		
		// Shared corners make these normals averaged across adjoining faces.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
		
		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.castShadows = false;
		mr.receiveShadows = false;
		// Each call creates a new material.
		mr.material = new Material(Shader.Find("Custom/IsoSpriteBase"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
