/*
 * Draws a short lightning bolt with a LineRenderer from start to end in local space. Zap spawns
 * the particle burst at the end point and restarts ZapRoutine, which builds a jagged point list
 * and one target list per phase, then shows the renderer for zapDuration before hiding it. While
 * the bolt is visible, Update eases every point toward each target list and regenerates each
 * target once its phase time has elapsed, so the bolt keeps flickering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode] 
[RequireComponent(typeof(LineRenderer))]
public class Zapper : MonoBehaviour {
	
	LineRenderer line;

	public float zapDuration = 0.4f;
	
	public int resolution = 10;
	/// <summary>
	/// Each entry is a period in seconds for one set of target points; shorter periods pull the
	/// points harder and refresh more often.
	/// </summary>
	public float[] phases = new float[3] {0.1f, 0.25f, 0.37f};
	
	public Vector3 offsetRange = new Vector3(0.5f,0.5f,0.5f);
	
	public float speed = 10f;
	
	public Vector3 start = new Vector3(0,0,0);
	public Vector3 end = new Vector3(0,0,1);
	
	public ParticleSystem burst;
	
	List<Vector3> points;
	
	List<Vector3>[] newPoints;
	
	float[] t;
	
	bool visible = false;
	
	void Start() {
		line = GetComponent<LineRenderer>();
		
		renderer.enabled = false;
		renderer.sortingLayerName = "Over";
	}
	
	public void Zap(Vector3 normal) {
		
		
		// end is converted to world space, and the burst faces along the surface normal.
		Instantiate(burst,transform.TransformPoint(end),Quaternion.LookRotation(normal));
		
		StopCoroutine("ZapRoutine");
		StartCoroutine("ZapRoutine");
	}

	
	IEnumerator ZapRoutine() {
		points = subdivide(start,end,resolution,offsetRange);
		
		newPoints = new List<Vector3>[phases.Length];
		
		t = new float[phases.Length];
		
		for(int i=0;i<phases.Length;i++) {
			newPoints[i] = subdivide(start,end,resolution,offsetRange);
			t[i] = 0f;
		}
		
		renderer.enabled = true;
		
		visible = true;
		
		yield return new WaitForSeconds(zapDuration);
		
		renderer.enabled = false;
		
		visible = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!visible)
			return;
		
		float totalPhase = 0;
		for(int i=0;i<phases.Length;i++)
			totalPhase += phases[i];
		
		
		for(int i=0;i<points.Count;i++)
			for(int j=0; j<phases.Length;j++)
				points[i] = Vector3.Lerp(points[i], newPoints[j][i], Time.deltaTime / phases[j]);
		
		line.SetVertexCount(points.Count);
		for(int i=0;i<points.Count;i++)
			line.SetPosition(i,points[i]);
		
		for(int i=0;i<t.Length;i++) {
			t[i] += Time.deltaTime;
			if(t[i] > phases[i]) {
				// Subtracting keeps the leftover time, so refreshes stay close to one per phase.
				t[i] -= phases[i];
				newPoints[i] = subdivide(start,end,resolution,offsetRange);
			}
			
		}
		
	}
	
	/// <summary>
	/// Midpoint displacement: each level moves the midpoint by up to half the offset range on each
	/// axis and halves the range for the next level. The result has 2^depth+1 points, so resolution
	/// 10 gives 1025.
	/// </summary>
	List<Vector3> subdivide(Vector3 start, Vector3 end, int depth, Vector3 offsetRange) {
		if(depth > 0) {
			Vector3 mid = (start + end) / 2f;
			mid += new Vector3(offsetRange.x * (Random.value - 0.5f), offsetRange.y * (Random.value - 0.5f), offsetRange.z * (Random.value - 0.5f));
			
			List<Vector3> first = subdivide(start,mid,depth - 1, offsetRange / 2f);
			List<Vector3> last = subdivide(mid,end,depth - 1, offsetRange / 2f);
			
			// Skips the first point of last, which repeats the final point of first.
			first.AddRange(last.GetRange(1,last.Count-1));
			
			return first;
		} else {
			List<Vector3> result = new List<Vector3>();
			result.Add(start);
			result.Add(end);
			
			return result;
		}
	}

}
