/*
 * Shifts the pupil and iris toward target along the line from this eye, which is compared using a
 * quarter of its x. Each shift is distance times its rate, capped at its max. With the defaults,
 * distance 0.2 moves the pupil 0.02 and the iris 0.01.
 */
using UnityEngine;

public class Eye : MonoBehaviour
{
	public Transform pupil, iris;
	public Vector3 target;
	public float pupilMax = 0.025f, pupilRate = 0.1f;
	public float irisMax = 0.025f, irisRate = 0.05f;

	void Start ()
	{
	}

	void Update ()
	{
		Vector2 t = new Vector2(target.x, target.y);
		Vector2 p = new Vector2(transform.position.x * 0.25f, transform.position.y);
		float distance = Vector2.Distance(t, p);
		
		Vector2 translate = Mathf.Min(pupilMax, distance * pupilRate) * ((t - p).normalized);
		pupil.localPosition = new Vector3(translate.x, translate.y, 0f);

		translate = Mathf.Min(irisMax, distance * irisRate) * ((t - p).normalized);
		iris.localPosition = new Vector3(translate.x, translate.y, 0f);
	}
}
