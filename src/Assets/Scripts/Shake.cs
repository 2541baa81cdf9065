/*
 * Wobbles a chair and several bots together by averaging sine waves for x and cosine waves for y,
 * scaled by amplitudes other code may change. Bots keep their starting local positions, offset by
 * 95% of x and 65% of y.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public float amplitudeX = 0.1f;
	public float amplitudeY = 0.1f;

	public float[] frequenciesX = {0.03f, 0.05f, 0.07f};
	public float[] frequenciesY = {0.13f, 0.15f, 0.17f};

	public Transform chair;
	public Transform[] bots;
	Vector3[] botPositions;

	float t;

	void Start()
	{
		t = 0;
		botPositions = new Vector3[bots.Length];
		
		for(int i = 0; i < bots.Length; i++)
		{
			botPositions[i] = bots[i].transform.localPosition;
		}
	}
	
	void Update()
	{
		t += Time.deltaTime;

		float x = 0;
		for(int i = 0; i < frequenciesX.Length; i++)
		{
			// Each entry is a half-period: 0.05 repeats every 0.1 s.
			x += Mathf.Sin(t/frequenciesX[i] * Mathf.PI);
		}
		// Averaging keeps x within ±amplitudeX.
		x = amplitudeX*x / frequenciesX.Length;

		float y = 0;
		for(int i = 0; i < frequenciesY.Length; i++)
		{
			y += Mathf.Cos(t/frequenciesY[i] * Mathf.PI);
		}
		y = amplitudeY*y / frequenciesY.Length;

		chair.transform.localPosition = new Vector3(x, y, transform.position.z);
		
		for(int i = 0; i < bots.Length; i++)
		{
			bots[i].transform.localPosition = botPositions[i] + new Vector3(x * 0.95f, y * 0.65f, transform.position.z);
		}
	}
}
