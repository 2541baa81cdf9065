/*
 * Runs a gaze mini-game. One distraction at a time spawns beside the view, and two buttons nudge a
 * hidden player point. Update eases the gaze toward player + distraction/2 and hands it to every
 * Eye. It drains attention by the gaze's distance from centre. A distraction despawns once both
 * points settle near the origin. Clearing maxDistractions wins and emptying attention loses, and
 * both end by setting paused. OnGUI draws the chassis, the attention bar, the buttons and the
 * cleared counter.
 */
using System;
using UnityEngine;
using System.IO;

public class Distractions : Pausable
{
	public float spawnDelay = 2f;
	public float maxAttention = 10f;
	public int maxDistractions = 10;
	
	public float rate = 0.2f;

	// Current state
	private float attention;
	private int numDistractions;
	public Distraction[] distractions;
	public Eye[] eyes;
	private Vector3 player, gaze;
	private Distraction distraction;
	private float spawnTime;
	private bool done;
	
	// GUI
	public GUISkin skin;
	public Sprite left, right, top, bottom;
	public Texture2D progressBarFill;

	// Audio
	public AudioClip buttonLeft;
	public AudioClip buttonRight;
	public AudioClip[] distractionSpawn;
	public AudioClip distractionDespawn;
	public AudioClip success;
	public AudioSource ambient;

	// Use this for initialization
	void Start ()
	{
		player = new Vector3(0f, 0f, 0f);
		gaze = new Vector3(0f, 0f, 0f);
		// The first spawn waits spawnDelay seconds after start.
		spawnTime = Time.time + spawnDelay;
		attention = maxAttention;
		numDistractions = 0;
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
	}

	/// <summary>
	/// Forwards the pause to the live distraction so its spawn or fade animation also freezes.
	/// </summary>
	public override void Pause (bool pause)
	{
		base.Pause (pause);
		
		if (distraction != null)
			distraction.Pause (pause);
	}
	
	// Update is called once per frame
	void Update ()
	{
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
		
		if (paused)
			return;
		
		// Spawn a new distraction at regular intervals, up to a maximum amount
		if (spawnTime > 0f && spawnTime < Time.time && numDistractions < maxDistractions)
		{
			distraction = Instantiate(distractions[UnityEngine.Random.Range(0, distractions.Length)], this.GetSpawnPosition(), Quaternion.identity) as Distraction;
			// The player point starts twice as far out as the distraction. Example: a spawn at
			// (0.5, 0, 0) puts player at (1, 0, 0).
			player = distraction.transform.position * 2;
			spawnTime = 0f;
			numDistractions++;
			audio.PlayOneShot(distractionSpawn[UnityEngine.Random.Range(0, distractionSpawn.Length)], 0.5f);
		}
		
		// Player should look at the current distraction
		Vector3 distractionPosition = Vector3.zero;
		if (distraction != null)
		{
			distractionPosition = distraction.transform.position;
			// Gaze settles at player + distraction/2, so it nears zero only when player sits
			// opposite the distraction. With a distraction at (0.5, 0, 0), that point is (-0.25,
			// 0, 0), inside the 0.5 limit.
			if (gaze.magnitude < 0.15f && player.magnitude < 0.5f)
			{
				distraction.Despawn();
				audio.PlayOneShot(distractionDespawn, 0.3f);
				distraction = null;
				spawnTime = Time.time + spawnDelay;
	
				if (numDistractions == maxDistractions)
				{
					done = true;
					GetComponent<GameOverScreen>().Show(true, 1.5f, 1.0f);
					// Pushing the count past the maximum stops both the spawn test and this win
					// test from firing again. The counter then reads max via numDistractions - 1.
					numDistractions = maxDistractions + 1;
					paused = true;
				}
			}
		}

		// Update the player's gaze
		if (distraction == null)
			player = Vector3.Lerp(player, distractionPosition / 2, 6f * Time.deltaTime);
		else player = Vector3.Lerp(player, distractionPosition / 2, 0.8f * Time.deltaTime);
		gaze = Vector3.Lerp(gaze, (2f * player + distractionPosition) / 2, 2f * Time.deltaTime);

		// Update the eyeballs to the player's gaze
		for (int i = 0; i < eyes.Length; i++)
			eyes[i].target = gaze;

		// Update the attention of the player
		attention = Mathf.Max(0f, attention - Time.deltaTime * gaze.magnitude);
		
		if (attention == 0f)
		{
			done = true;
			GetComponent<GameOverScreen>().Show(false, 1.5f, 1f);
			paused = true;
		}
	}
	
	private void OnGUI ()
	{
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;
		
		// Draw the chassis overlay
		switch (Event.current.type)
		{
		// The sprites are drawn only for Repaint events, the only event type where drawing shows.
		case EventType.Repaint:
			GUIMetrics.DrawSprite(new Rect(0f, 0f, 69f, GUIMetrics.Height), left);
			GUIMetrics.DrawSprite(new Rect(0f, 0f, GUIMetrics.Width, 56f), top);
			GUIMetrics.DrawSprite(new Rect(GUIMetrics.Width - 62f, 0f, 64f, GUIMetrics.Height), right);
			GUIMetrics.DrawSprite(new Rect(0f, GUIMetrics.Height - 94f, GUIMetrics.Width, 96f), bottom);
			break;
		}
		
		// On screens judged handheld the buttons grow from 452 to 588 canvas units.
		float buttonSize = (GUIMetrics.IsHandheld) ? 588 : 452;
		
		// Draw health bar
		GUI.Label(new Rect(115f, 115f, 400f, 80f), "Attention", GUI.skin.FindStyle("Attention"));
		GUI.Box(new Rect(410f, 110f, 436f, 64f), string.Empty, GUI.skin.FindStyle("ProgressBarBackground"));
		// The rect width and the texture's u extent both scale by attention/maxAttention, so the
		// fill is cropped rather than squashed.
		GUI.DrawTextureWithTexCoords(new Rect(410f, 110f, 436f * attention / maxAttention, 64f), progressBarFill, new Rect(0f, 0f, attention / maxAttention, 1f), true);
		
		// Left button
		if (!done && GUI.Button(new Rect(GUIMetrics.Width / 2f - buttonSize - 30f, GUIMetrics.Height - buttonSize - 60f, buttonSize, buttonSize), string.Empty, GUI.skin.FindStyle("ButtonLeft")))
		{
			// Pulls player a fraction rate toward a unit vector with negative x and gaze's y
			// flipped. The right button uses positive x. A zero gaze normalizes to zero and pulls
			// toward the origin.
			player = Vector3.Lerp(player, -new Vector3(Mathf.Abs(gaze.x), gaze.y, 0f).normalized, this.rate);
			audio.PlayOneShot(buttonLeft, 5f);
		}
		
		// Right button
		if (!done && GUI.Button(new Rect(GUIMetrics.Width / 2f + 30f, GUIMetrics.Height - buttonSize - 60f, buttonSize, buttonSize), string.Empty, GUI.skin.FindStyle("ButtonRight")))
		{
			player = Vector3.Lerp(player, new Vector3(Mathf.Abs(gaze.x), -gaze.y, 0f).normalized, this.rate);
			audio.PlayOneShot(buttonRight, 5f);
		}

		GUI.BeginGroup(new Rect(GUIMetrics.Width - 460f, GUIMetrics.Height - 435f, 376f, 376f), string.Empty, GUI.skin.GetStyle("DistractionCounter"));
		GUI.Label(new Rect(0f, 0f, 376f, 376f), "Distractions", GUI.skin.GetStyle("DistractionLabel"));
		// Shows distractions cleared so far, excluding the one on screen.
		GUI.Label(new Rect(0f, 0f, 376f, 376f), string.Empty + Mathf.Max(0, numDistractions-1), GUI.skin.GetStyle("DistractionCount"));
		GUI.Label(new Rect(0f, 0f, 376f, 376f), "/" + maxDistractions, GUI.skin.GetStyle("DistractionTotal"));
		GUI.EndGroup();
	}
	
	private Vector3 GetSpawnPosition()
	{
		// Yields a random spawn position just off screen
		float max = Camera.main.aspect * Mathf.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad * 0.5f) * 0.65f;
		float y = UnityEngine.Random.Range(-0.25f, 0.15f);
		float x = (UnityEngine.Random.value > 0.5f) ? -max : max;
		return new Vector3(x, y, 0f);
	}
	
	private void OnDrawGizmos ()
	{
		// Editor aid: player in the current gizmo colour, gaze in red.
		Gizmos.DrawWireSphere(player, 0.05f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(gaze,0.05f);
	}
}
