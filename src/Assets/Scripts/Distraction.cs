/*
 * Grows a distraction sprite from zero scale with an overshooting ease. Despawn then fades its
 * alpha to zero and destroys the object. Both coroutines only advance while not paused, so a pause
 * freezes them mid-animation.
 */
using UnityEngine;
using System.Collections;

public class Distraction : Pausable
{
	public float spawnDuration = 0.4f;
	public float fadeDuration = 0.4f;
	
	private SpriteRenderer spriteRenderer;
	
	// Use this for initialization
	private void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		StartCoroutine("Spawn");
	}

	// Update is called once per frame
	private void Update () {}
	
	public void Despawn()
	{
		StartCoroutine("Fade");
	}

	private IEnumerator Spawn()
	{
		transform.localScale = new Vector3(0f, 0f, 0f);
		float t = 0;
		float s = 0;
		while(t < this.spawnDuration)
		{
			if (!paused)
			{
				// Clamping to spawnDuration makes the last step hit ease(d, d) = 1 exactly,
				// leaving scale at 1.
				t = Mathf.Min(spawnDuration, t+Time.deltaTime);
				s = this.ease(t, spawnDuration);
				transform.localScale = new Vector3(s, s, s);
			}
			yield return null;
		}
	}
	
	private IEnumerator Fade ()
	{
		float t = 0;
		while(t < this.fadeDuration)
		{
			if (!paused)
			{
				t = Mathf.Min(fadeDuration, t+Time.deltaTime);
				this.spriteRenderer.color = new Color(1f,1f,1f,1f-t/fadeDuration);
			}
			yield return null;
		}
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Back-out easing. With b = 1.70158, t = 0 gives 0 and t = d gives 1, and values in between
	/// rise past 1 before settling.
	/// </summary>
	private float ease (float t, float d)
	{
		t = (t/d) - 1;
		float b = 1.70158f;
		return t*t*((b+1)*t+b)+1;
	}
}
