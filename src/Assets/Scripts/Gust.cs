/*
 * Drifts this object along a slowly turning heading in the XY plane for duration seconds, then
 * waits another duration and destroys it. Start picks a random turn angle of 5 to 10 degrees in
 * either direction and launches the Move coroutine, which advances one step per frame.
 */
using UnityEngine;
using System.Collections;

public class Gust : MonoBehaviour {
	
	public float duration = 2f;
	
	float start;
	Quaternion rotation;
	Vector3 direction;
	float r;
	bool halfway;
	// Use this for initialization
	void Awake () {
		
	}
	
	void Start() {
		start = Time.time;
		r = Random.Range(5f, 10f) * (Random.value > 0.5 ? -1 : 1); 
		direction = Quaternion.AngleAxis(r, new Vector3(0,0,1)) * Vector3.right;
		StartCoroutine("Move");
	}
	
	public IEnumerator Move() {
		while(Time.time - start < duration) {
			float t = (Time.time - start) / duration;
			
			// Past the midpoint, the turn angle flips sign and shrinks to 75% with a 3-in-4
			// chance, and this happens once.
			if (t > 0.5f && !halfway) {
				if (Random.value > 0.25f) {
					r = -r * 0.75f;
				}
				
				halfway = true;
			}
			
			float rt;
			
			if (t > 0.7f && !halfway) {
				rt = t * t * 0.5f;
			} else {
				rt = t * 0.1f;
			}
			
			transform.position += (8/duration) * 0.1f * Time.deltaTime * direction;
			
			direction = Quaternion.AngleAxis(-r * 3/duration * rt, new Vector3(0,0,1)) * direction;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(duration);
		
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
