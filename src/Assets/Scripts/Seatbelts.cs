using UnityEngine;

public class Seatbelts : Pausable {

	public float totalTime = 30;
	public float maxMagnitude = 0.35f;
	public int maxFailures = 9;

	public Seatbelt[] seatbelts;
	public Bot[] bots;
	public SpriteRenderer[] lights;
	public Shake[] shakes;
	int current;

	public Sprite left, right, top, bottom;
	public GUISkin skin;

	float t, nextTime;

	bool countdown;
	int currentFailure;
	public AudioClip startEngines;
	public AudioSource ambient, rocket, countdownClip;

	void Start()
	{
		bool mute =  !Sound.instance.SoundEnabled;

		rocket.mute = mute;
		ambient.mute = mute;
		countdownClip.mute = mute;
		audio.mute = mute;

		for(int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = false;
		}

		for(int i = 1; i < seatbelts.Length; i++)
		{
			seatbelts[i].Hidden = true;
		}

		for(int i = 0; i < shakes.Length; i++)
		{
			shakes[i].amplitudeX = 0;
			shakes[i].amplitudeY = 0;
		}
		countdown = false;
		nextTime = 0.5f;
	}

	public override void Pause (bool pause)
	{
		base.Pause (pause);

		foreach(Seatbelt seatbelt in seatbelts)
		{
			seatbelt.Pause(pause);
		}
		foreach(Shake shake in shakes)
		{
			shake.enabled = !paused;
		}
	}

	void Update()
	{
		bool mute =  !Sound.instance.SoundEnabled;
		rocket.mute = mute;
		ambient.mute = mute;
		countdownClip.mute = mute;
		audio.mute = mute;

		if(paused)
		{
			return;
		}

		if(!countdown)
		{
			if(seatbelts[current].Snapped)
			{
				nextTime -= Time.deltaTime;
				if(nextTime < 0)
				{
					lights[current].enabled = true;
					if(current < seatbelts.Length-1)
					{
						current++;
						seatbelts[current].Hidden = false;
						nextTime = 0.5f;
					}
					else
					{
						countdown = true;
						countdownClip.Play ();
						rocket.PlayOneShot(startEngines);
						rocket.PlayScheduled(AudioSettings.dspTime + startEngines.length);
						nextTime = 3f;
					}
				}
			}
		}
		else
		{
			t = Mathf.Min(totalTime, t + Time.deltaTime);

			rocket.volume = 0.3f + t / totalTime * 0.6f;

			for(int i = 0; i < shakes.Length; i++)
			{
				shakes[i].amplitudeX = 0.33f * (float)currentFailure / maxFailures * maxMagnitude;
				shakes[i].amplitudeY = (float)currentFailure / maxFailures * maxMagnitude;
			}

			if(seatbelts[current].Snapped)
			{
				lights[current].enabled = true;
				bots[current].relaxed = true;
			}
			else
			{
				lights[current].enabled = ((t % 0.25f) > 0.125f);
				bots[current].relaxed = false;
			}

			if(seatbelts[current].Snapped && currentFailure < maxFailures)
			{
				nextTime -= Time.deltaTime;
				if(nextTime < 0)
				{
					int next = Random.Range(0, seatbelts.Length);
					while(next == current)
					{
						next = Random.Range(0, seatbelts.Length);
					}

					current = next;
					seatbelts[current].Fail();
					currentFailure++;
					nextTime = 0.5f;
				}
			}

			if(t >= totalTime)
			{
				paused = true;
				countdownClip.Stop();
				rocket.Stop();

				if(currentFailure == maxFailures && seatbelts[current].Snapped)
				{
					#if !UNITY_EDITOR
					Handheld.PlayFullScreenMovie("Outro.mp4", new Color(0, 0, 0, 1), FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
					#endif
					
					GetComponent<EndGameScreen>().Show();
					GetComponent<HowToPlay>().enabled = false;
					GetComponent<PauseScreen>().enabled = false;
					Sound.instance.Stop();
					ambient.Stop();
					rocket.Stop ();
					audio.Stop();
					countdownClip.Stop();
				}
				else
				{
					GetComponent<GameOverScreen>().Show(false, 0.5f, 1f);
					audio.volume = 0.3f;
				}
			}
		}
	}

	void OnGUI()
	{
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;

		if(Event.current.type == EventType.repaint)
		{
			GUIMetrics.DrawSprite(new Rect(0, 0, 69, GUIMetrics.Height), left);
			GUIMetrics.DrawSprite(new Rect(0, 0, GUIMetrics.Width, 56), top);
			GUIMetrics.DrawSprite(new Rect(GUIMetrics.Width - 62, 0, 64, GUIMetrics.Height), right);
			GUIMetrics.DrawSprite(new Rect(0, GUIMetrics.Height - 94, GUIMetrics.Width, 96), bottom);
		}

		GUI.Label(new Rect(0, 0, GUIMetrics.Width, 120), "WARP DRIVE:", GUI.skin.GetStyle("WarpDrive"));

		string time;

		if(countdown)
		{
			float timeLeft = totalTime - t;
			int seconds = Mathf.FloorToInt(timeLeft);
			int centiseconds = Mathf.FloorToInt((timeLeft % 1f) * 100f);
			int decicentiseconds = Mathf.FloorToInt((timeLeft * 100f % 1f) * 100f);

			time = (seconds < 10 ? "0" : string.Empty) + seconds + "." + 
				       (centiseconds < 10 ? "0" : string.Empty) + centiseconds + "." + 
				       (decicentiseconds < 10 ? "0" : string.Empty) + decicentiseconds + "s";
		}
		else
		{
			time = "--.--.--";
		}

		float offset = 0;
		for(int i = 0; i < time.Length; i++)
		{
			float width = i == time.Length - 1 ? 40 : (i % 3 == 2 ? 20 : 60);
			GUI.Label(new Rect(GUIMetrics.Width / 2 + offset, 0, width, 120), "" + time[i], GUI.skin.GetStyle("CountDown"));
			offset += width;
		}
	}
}
