/*
 * Builds a ribbon mesh along the path this object has moved. Start records the first point. Each
 * LateUpdate adds the current world position once the object has moved at least cutOff, ages every
 * point, drops points older than duration from the front, and rebuilds the mesh as a strip of two
 * vertices per point. points and ages are parallel lists of equal length. The mesh is owned here
 * and destroyed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class GustRenderer : MonoBehaviour {

	
	public Vector3 offsetDirection = new Vector3(0.05f, -0.01f, 0f);
	public float width = 0.2f;
	public float cutOff = 0.001f;
	public Material material;
	public float duration = 2f;
	
	Vector3 previous;
	List<Vector3> points;
	List<float> ages;
	
	Vector3[] vertices;
	Vector3 offset;
	
	Mesh mesh;
	MeshFilter meshFilter;
	MeshRenderer meshRenderer;
	
	// Use this for initialization
	void Awake () {
		mesh = new Mesh();
		mesh.MarkDynamic();
		meshRenderer = GetComponent<MeshRenderer>();
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		points = new List<Vector3>();
		ages = new List<float>();
	}
	
	void OnDestroy() {
		Destroy(mesh);
	}
	
	void Start() {
		points.Add(transform.position);
		ages.Add(0);
		previous = transform.position;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// offset drifts toward offsetDirection, which shifts the whole ribbon a little each frame.
		offset = Vector3.Lerp(offset, offsetDirection, Time.deltaTime / duration);
		
		if (Vector3.Distance(previous, transform.position) >= cutOff) {
			points.Add(transform.position);
			ages.Add(0);
			previous = transform.position;
		}
		
		for (int i = 0; i < ages.Count; i++) {
			ages[i] += Time.deltaTime;
		}
		
		// The oldest points sit at the front, so trimming stops at the first point that is still
		// young enough.
		while (ages.Count > 0 && ages[0] > duration) {
			ages.RemoveAt(0);
			points.RemoveAt(0);
		}
		
		if (points.Count > 1) {
			var vertices = new Vector3[points.Count*2];
			var uvs = new Vector2[points.Count*2];
			var colors = new Color[points.Count*2];
			var triangles = new int[6*(points.Count-1)];
			
			Vector3 next = points[0];
			Vector3 normal = new Vector3(0,0,0);
			
			Vector3 current;
			
			float t1 = ages[ages.Count-1] / duration;
			float t = ages[0]/duration;
			
			for (int i = 0; i < points.Count; i++) {
				float t0 = (float)i/points.Count;
				// fat tapers the width to zero at the ends. For t0 of 0, 1-(0-0.5)^2*4 gives 0,
				// and for t0 of 0.5 it gives 1.
				float fat = 1-Mathf.Pow(t0-0.5f,2)*4;
				
				current = next;
				
				// The last point keeps the previous segment's normal because it has no next point.
				if (i < points.Count - 1) {
					next = points[i+1];
					normal = Vector3.Cross(new Vector3(0,0,1), next-current).normalized;
				}
				
				vertices[i*2] = transform.InverseTransformPoint(current + normal * width * fat * t + offset);
				vertices[i*2+1] = transform.InverseTransformPoint(current - normal * width * fat * t + offset);
				
				uvs[i*2] = new Vector2(i,0);
				uvs[i*2+1] = new Vector2(i,1);
				
				colors[i*2] = new Color(1,1,1, 0.05f - t1 * 0.1f);
				colors[i*2+1] = new Color(1,1,1, 0.05f - t1 * 0.1f);
				
				// Each segment from point i-1 to point i becomes two triangles over its four
				// vertices.
				if (i > 0) {
					triangles[i*6-6] = i*2-2;
	  				triangles[i*6-5] = i*2;
	  				triangles[i*6-4] = i*2-1;
	  				triangles[i*6-3] = i*2;
	  				triangles[i*6-2] = i*2+1;
	  				triangles[i*6-1] = i*2-1;
				}
			}
			
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.colors = colors;
			mesh.triangles = triangles;
			
			meshFilter.sharedMesh = null;
			meshFilter.sharedMesh = mesh;
		} else {
			meshFilter.sharedMesh = null;
		}
	}
}
