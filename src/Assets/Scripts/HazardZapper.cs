/*
 * Runs one timed round of clicking hazards. Each unpaused frame it advances the clock and turns a
 * click that hits a collider into a zap from every Zapper and a Hit on any Hazard. It also spawns
 * hazards at free SpawnPoints from time to time. The round ends by setting paused and calling
 * GameOverScreen.Show: a win when maxHits hazards are hit, and a loss when time runs out or a
 * non-hazard is hit, with failDescription set to the matching text first. OnGUI draws the frame, a
 * shrinking time bar and the hit counter.
 */
using UnityEngine;

public class HazardZapper : Pausable {

	public Zapper[] zappers;
	public SpawnPoint[] spawns;
	
	public GUISkin skin;
	
	public Sprite left;
	public Sprite right;
	public Sprite top;
	public Sprite bottom;
	
	public Texture2D progressBarFill;
	
	float t = 0f;
	public float maxTime;
	
	public float spawnRate;
	float spawnTimer = 0f;
	
	public float hitGlowDuration = 0.4f;
	
	public int maxHazards = 3;
	
	int hit = 0;
	public int maxHits = 10;
	
	public AudioClip[] zapperSounds;
	public AudioClip hitSuccess;
	public AudioClip hitFail;
	
	public AudioSource ambient;
	
	public string failOutOfTime = "Wuh! You didn't manage to zap enough of those hazards.";
	public string failMiss = "Wuh! You zapped a safety icon. Klang needs them to cross safely.";
	
	// Use this for initialization
	void Start () {
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
	}
	
	/// <summary>
	/// Pausing passes down to every spawn point, which passes it on to its current hazard.
	/// </summary>
	public override void Pause (bool pause) {
		base.Pause (pause);
		for(int i=0;i<spawns.Length;i++)
			spawns[i].Pause(pause);
	}
	
	// Update is called once per frame
	void Update () {
		audio.mute = ambient.mute = !Sound.instance.SoundEnabled;
		
		// Once the round ends, paused stays set, so the clock, clicks and spawning all stop here.
		if(paused)
			return;
		
		t += Time.deltaTime;
	
		if(t >= maxTime) {
			paused = true;
			GameOverScreen gos = GetComponent<GameOverScreen>();
			gos.failDescription = failOutOfTime;
			gos.Show(false, 0f, 1f);
			return;
		}

		if(t < maxTime && hit < maxHits) {
			if(Input.GetMouseButtonDown(0)) {
				RaycastHit rayHit;
				// Clicks inside this rectangle, checked after dividing the mouse position by
				// GUIMetrics.Scale, are ignored; the raycast reaches 1000 units.
				if(!new Rect(GUIMetrics.Width - 192, GUIMetrics.Height - 197, 137, 142).Contains(Input.mousePosition/GUIMetrics.Scale) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out rayHit, 1000)) {
					
					audio.PlayOneShot(zapperSounds[Random.Range(0,zapperSounds.Length)],0.6f);

					for(int i=0;i<zappers.Length;i++) {
						// Zapper end points are in each zapper's local space, so the world hit
						// point is converted for each zapper.
						zappers[i].end = zappers[i].transform.InverseTransformPoint(rayHit.point);
						zappers[i].Zap(rayHit.normal);
					}
					
					Hazard h = rayHit.collider.GetComponent<Hazard>();
					// A hazard counts only once; the glow and spin direction follow which side of
					// its centre was clicked.
					if(h && !h.WasHit) {
						h.Hit(hitGlowDuration, rayHit.point.x > h.transform.position.x);
						if(h.hazard) {
							hit++;
							
							
							
							// Success shows after a 1 s delay, the miss failure after 0.5 s, and
							// the timeout failure at once.
							if(hit == maxHits) {
								paused = true;
								GetComponent<GameOverScreen>().Show(true,1f,1f);
							}
							
							audio.PlayOneShot(hitSuccess,1f);
						} else {
							audio.PlayOneShot(hitFail,1f);
							paused = true;
							GameOverScreen gos = GetComponent<GameOverScreen>();
							gos.failDescription = failMiss;
							gos.Show(false,0.5f,1f);
						}
					}
				}
			}
			
			spawnTimer += Time.deltaTime;
			
			// The timer resets whether or not anything spawns, so when the limit is reached the
			// next attempt waits a full spawnRate.
			if(spawnTimer > spawnRate) {
				int spawned = 0;
				for(int i=0;i<spawns.Length;i++)
					if(spawns[i].Spawned)
						spawned++;
				
				spawnTimer = 0f;
				if(spawned < maxHazards) {
					// Random picks are repeated until one lands on a spawn point that is not in
					// use.
					SpawnPoint sp = spawns[Random.Range(0,spawns.Length)];
					while(sp.Spawned) {
						sp = spawns[Random.Range(0,spawns.Length)];	
					}
					sp.Spawn();
				}
			}
		}
	}
	
	void OnGUI() {
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;
	
		// Frame sprites are drawn only in the Repaint event.
		if(Event.current.type == EventType.Repaint) {
			GUIMetrics.DrawSprite(new Rect(0,0,69,GUIMetrics.Height),left);
			GUIMetrics.DrawSprite(new Rect(0,0,GUIMetrics.Width,56),top);
			GUIMetrics.DrawSprite(new Rect(GUIMetrics.Width-62,0,64,GUIMetrics.Height),right);
			GUIMetrics.DrawSprite(new Rect(0,GUIMetrics.Height-94,GUIMetrics.Width,96),bottom);
		}
		
		float timeRemaining = Mathf.Max(0f,1f - (t/maxTime));
		GUI.Label(new Rect(0,0,280,180),"TIME:",GUI.skin.GetStyle("TimeLabel"));
		GUI.Box(new Rect(280,110,436,64),string.Empty,GUI.skin.FindStyle("ProgressBarBackground"));
		// Width and texture coordinates shrink together, so the fill is cropped rather than
		// squashed: at t 15 of maxTime 60 the bar is 327 units wide and shows the left 75% of the
		// texture.
		GUI.DrawTextureWithTexCoords(new Rect(280,110,436 * timeRemaining,64),progressBarFill,new Rect(0,0,timeRemaining,1),true);
		
		
		GUI.BeginGroup(new Rect(GUIMetrics.Width-460,GUIMetrics.Height-435,376,376),string.Empty,GUI.skin.GetStyle("HazardCounter"));
		
		
		GUI.Label(new Rect(0,0,376,376),"Hazards",GUI.skin.GetStyle("HazardLabel"));
		GUI.Label(new Rect(0,0,376,376),"" + hit,GUI.skin.GetStyle("HazardCount"));
		GUI.Label(new Rect(0,0,376,376),"/" + maxHits,GUI.skin.GetStyle("HazardTotal"));
		
		GUI.EndGroup();
	}
}
