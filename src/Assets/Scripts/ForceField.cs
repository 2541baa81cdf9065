/*
 * Times a drawing round against maxTime. It wins when DrawField progress reaches
 * completionProgress and loses on timeout. Winning stops drawing, plays both sounds, runs Flash
 * and ShieldEffect on the field's material, and shows the game over screen. Setting paused makes
 * later Updates return early, but the coroutines never check it and keep animating. OnGUI draws
 * the chassis and a bar of time remaining.
 */
using UnityEngine;
using System.Collections;

public class ForceField : Pausable
{
	public DrawField field;
	public float completionProgress = 0.24f;
	
	private bool completed;
	private float t;
	public float maxTime = 30f;
	
	public GUISkin skin;
	public Sprite left, right, top, bottom;
	public Texture2D progressBarFill;
	
	public AudioClip completeSound1, completeSound2;
	public AudioSource ambient;
	
	// Use this for initialization
	void Start ()
	{
		t = 0f;
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
	}
	
	// Update is called once per frame
	void Update ()
	{
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
		
		if (paused)
			return;
		
		t += Time.deltaTime;
		// completed keeps the win effects from starting twice.
		if (field.progress >= completionProgress && !completed)
		{
			completed = true;
			field.drawable = false;
			audio.PlayOneShot(completeSound1);
			audio.PlayOneShot(completeSound2);
			StartCoroutine(Flash());
			StartCoroutine(ShieldEffect());
			paused = true;
			GetComponent<GameOverScreen>().Show(true, 3f, 1.0f);
		}
		
		if (t > maxTime)
		{
			field.drawable = false;
			GetComponent<GameOverScreen>().Show(false, 0.5f, 1f);
			paused = true;
		}
	}
	
	public override void Pause (bool pause)
	{
		base.Pause (pause);
		
		// Drawing is allowed only while unpaused, so pausing also stops painting the field.
		field.drawable = !paused;
	}
	
	/// <summary>
	/// After 0.25 s, raises _EdgeAlpha 20 per second until it reaches 10. Starting from 1, that
	/// takes about 0.45 s.
	/// </summary>
	private IEnumerator Flash ()
	{
		float edgeAlpha = field.renderer.material.GetFloat("_EdgeAlpha");
		yield return new WaitForSeconds(0.25f);
		
		while (edgeAlpha < 10f)
		{
			edgeAlpha += Time.deltaTime * 20f;
			field.renderer.material.SetFloat("_EdgeAlpha", edgeAlpha);
			yield return null;
		}
	}
	
	private IEnumerator ShieldEffect ()
	{
		yield return new WaitForSeconds(0.5f);
		
		float scale = field.transform.localScale.x;
		float distortion = field.renderer.material.GetFloat("_BumpAmt");
		float alpha = 1f - field.renderer.material.GetFloat("_ShieldAlpha");
		float edgeAlpha = field.renderer.material.GetFloat("_EdgeAlpha");
		
		float e = 0f;
		while (e < 3.25f)
		{
			// e grows about 4.06 per second, so the loop ends after roughly 0.8 s. Scale reaches
			// 4.25 times the start. _ShieldAlpha reaches 1 at e = 2 and _EdgeAlpha reaches 0 at e
			// = 3.
			e += 3.25f * Time.deltaTime * 1.25f;
			
			float s = scale * (1+e);
			field.transform.localScale = new Vector3(s, s, s);
			field.renderer.material.SetFloat("_BumpAmt", distortion - e * 1.5f);
			field.renderer.material.SetFloat("_ShieldAlpha", 1f - Mathf.Max(0f, 1f - e/2f) * alpha);
			field.renderer.material.SetFloat("_EdgeAlpha", edgeAlpha * Mathf.Max(0f, 1f - e/3f));
			yield return null;
		}
	}
	
	private void OnGUI ()
	{
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;
		
		// Draw the chassis overlay
		switch (Event.current.type)
		{
		case EventType.Repaint:
			GUIMetrics.DrawSprite(new Rect(0f, 0f, 69f, GUIMetrics.Height), left);
			GUIMetrics.DrawSprite(new Rect(0f, 0f, GUIMetrics.Width, 56f), top);
			GUIMetrics.DrawSprite(new Rect(GUIMetrics.Width - 62f, 0f, 64f, GUIMetrics.Height), right);
			GUIMetrics.DrawSprite(new Rect(0f, GUIMetrics.Height - 94f, GUIMetrics.Width, 96f), bottom);
			break;
		}
		
		// The bar shows the fraction of time left, clamped at zero once t passes maxTime.
		float percent = Mathf.Max(0f, 1f - t / maxTime);
		GUI.Label(new Rect(0f, 0f, 376f, 376f), "TIME", GUI.skin.GetStyle("TimeLabel"));
		GUI.Box(new Rect(280f, 110f, 436f, 64f), string.Empty, GUI.skin.FindStyle("ProgressBarBackground"));
		GUI.DrawTextureWithTexCoords(new Rect(280f, 110f, 436f * percent, 64f), progressBarFill, new Rect(0f, 0f, percent, 1f), true);
	}
}
