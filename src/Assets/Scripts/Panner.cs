/*
 * Runs a camera intro as a coroutine. It disables FollowObject, places the camera at from, and
 * waits 2.5 s. It then slides linearly to to over panTime seconds and eases the orthographic size
 * from startSize to endSize over one second. Finally it re-enables FollowObject, and panning stays
 * true until then.
 */
using UnityEngine;
using System.Collections;

public class Panner: MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	public bool panning;
	public float panTime = 5;
	// Update is called once per frame
	void Update () {

	}

	public void StartPanning(Vector3 from, Vector3 to, float startSize = 4, float endSize = 2.5f)
	{
		StartCoroutine(Pan(from, to, startSize, endSize));
	}

	IEnumerator Pan(Vector3 from, Vector3 to, float startSize = 4, float endSize = 2.5f)
	{
		this.panning = true;
		GetComponent<FollowObject>().enabled = false;
		// The camera is set 40 units back along its view direction so the point stays centred.
		camera.transform.position = from - camera.transform.forward*40;
		camera.orthographicSize = startSize;
		yield return new WaitForSeconds(2.5f);
		float t = 0;
		while(t < panTime)
		{
			t += Time.deltaTime;
			camera.transform.position = from + (t/panTime)*(to-from) - camera.transform.forward*40;

			yield return null;
		}
		t = 0;
		while(t < 1)
		{
			t += Time.deltaTime;
			// -t*(t-2) eases out: t = 0.5 already gives 0.75 of the zoom.
			camera.orthographicSize = Mathf.Lerp(startSize, endSize,-t*(t-2));
			yield return null;
		}
		camera.orthographicSize = endSize;
		GetComponent<FollowObject>().enabled = true;
		panning = false;
	}
}
