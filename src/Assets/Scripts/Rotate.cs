/*
 * Spins this object about its forward axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public float speed;

	void Start ()
	{
	}

	void Update ()
	{
		transform.rotation *= Quaternion.AngleAxis(speed * Time.deltaTime, Vector3.forward);
	}
}
