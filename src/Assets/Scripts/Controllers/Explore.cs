/*
 * Runs one exploration level. Start keeps only the objective for the current level, swaps in a
 * flag if that level's Parts entry is set, places the player, then pans the camera from the
 * objective to the player. Update blocks the player while a tutorial shows or the camera pans,
 * loads the next scene once the objective is collected, and turns each player mistake into a
 * fading warning and a growing cog charge. OnGUI draws the frame, the cog count, an arrow toward
 * the objective, the warning and a traffic-light button whose slide-in is driven by crossingT.
 */
using System.Collections;
using UnityEngine;

public class Explore : Pausable
{
	public GUISkin skin;
	public GUISkin handheldSkin;
	public Sprite left;
	public Sprite right;
	public Sprite top;
	public Sprite bottom;
	public Player player;
	public Collectable[] objectives;
	public int[] scenes;
	public Collectable flag;
	private Collectable activeObjective;
	private int objectiveIndex;
	public Texture2D indicator;
	public Texture2D indicatorShadow;
	public string mistakeString = "Danger Detected\nLet's find somewhere a bit safer to cross";
	private bool mistakeShowing;
	private float mistakeT;
	private float crossingT;
	private Rect trafficLightRect = new Rect(0, 0, 0, 0);
	private bool wait;
	private bool trafficLightPushed;
	public AudioClip complete;
	public AudioClip crossingSound;
	public AudioClip[] dangerSounds;
	/// <summary>
	/// Cogs charged for the next mistake; it rises by 2 after each charged mistake, so charges run
	/// 2, 4, 6 and are capped by the cogs held.
	/// </summary>
	private int penalty = 2;
	public CogNotification penaltyNotification;
	private Panner panner;
	private bool onCrossing;
	private bool crossingSoundPlayed = true;

	private CrossingGame crossingGame;
	private TutorialScreen[] tutorials;

	/// <summary>
	/// True only when neither of the first two TutorialScreen components is showing; a missing or
	/// null entry counts as not showing.
	/// </summary>
	private bool Active {
		get { return (tutorials.Length <= 0 || tutorials[0] == null || !tutorials[0].Showing)
				   && (tutorials.Length <= 1 || tutorials[1] == null || !tutorials[1].Showing); }
	}

	private void Start()
	{
		objectiveIndex = GameState.levelIndex;
		if (objectives.Length > 0) {
			if (objectiveIndex != 0) {
				// Level 0 keeps the player's scene position; later levels start at the previous
				// level's objective, with height set to 0.
				player.transform.position = new Vector3(objectives[objectiveIndex - 1].transform.position.x, 0, objectives[objectiveIndex - 1].transform.position.z);
			}
			for (int i = 0; i < objectives.Length; i++) {
				if(i != objectiveIndex) {
					// After this loop the kept objective is the only one left and is held in
					// activeObjective.
					Destroy(objectives[i].gameObject);
				} else {
					activeObjective = objectives[i];
				}
			}
			// Parts holds three entries per zone, so zone 1, level 2 reads index 5.
			if (GameState.instance.Parts[3 * GameState.zone + GameState.levelIndex]) {
				Collectable flagInstance = Instantiate(flag) as Collectable;
				flagInstance.transform.position = activeObjective.transform.position;
				flagInstance.transform.parent = activeObjective.transform.parent;
				Destroy(activeObjective.gameObject);
				activeObjective = flagInstance;
			}
		}
		player.blocked = true;
		panner = Camera.main.GetComponent<Panner>();
		panner.StartPanning(activeObjective.transform.position, player.transform.position, 4, 2.5f);

		crossingGame = GetComponent<CrossingGame>();
		tutorials = GetComponents<TutorialScreen>();
	}

	public override void Pause ( bool pause )
	{
		base.Pause(pause);
		player.Pause(pause);
	}

	private static string trafficlightWarning = "WAIT FOR THE TRAFFIC LIGHT TO TURN GREEN";
	private static string trafficlightWarningHeader = "CAREFUL!";
	private static string defaultWarning = "LET'S FIND SOMEWHERE A BIT SAFER TO CROSS";
	private static string defaultWarningHeader = "DANGER DETECTED!";
	private static string crossingWarning = "MAKE SURE IT'S SAFE TO CROSS FIRST";
	private static string crossingWarningHeader = "HOLD ON!";
	private string mistakeWarning = defaultWarning;
	private string mistakeHeader = defaultWarningHeader;

	private void Update()
	{
		player.blocked = !Active || panner.panning;
		crossingGame.on = Active && !panner.panning;

		audio.mute = player.audio.mute = !Sound.instance.SoundEnabled;

		// Setting paused afterwards makes this branch run once, so the sound and scene load are
		// not repeated on later frames.
		if (activeObjective != null && activeObjective.Collected && !paused) {
			audio.PlayOneShot(complete);
			GetComponent<LoadingScreen>().Load(scenes[objectiveIndex], 1f, false);
			paused = true;
		}

		if (player.mistake) {
			player.mistake = false;
			// The mistake flag is cleared every frame, but while a warning is on screen further
			// mistakes play no sound and cost no cogs.
			if (!mistakeShowing) {
				audio.PlayOneShot(dangerSounds[Random.Range(0, dangerSounds.Length)], 0.75f);
				// A crosswalk takes priority over a traffic-light crossing when choosing the
				// message.
				if (player.crossWalk != null) {
					mistakeHeader = crossingWarningHeader;
					mistakeWarning = crossingWarning;
				} else if (player.crossing != null) {
					mistakeHeader = trafficlightWarningHeader;
					mistakeWarning = trafficlightWarning;
				} else {
					mistakeHeader = defaultWarningHeader;
					mistakeWarning = defaultWarning;
				}
				StartCoroutine(ShowMistake(2.5f));
				if (GameState.instance.Cogs > 0) {
					// With 3 cogs and penalty 4, p is 3, the note shows -3, 3 cogs are deducted
					// and penalty becomes 6.
					int p = Mathf.Min(GameState.instance.Cogs, penalty);
					if (p > 0) {
						CogNotification note = Instantiate(penaltyNotification) as CogNotification;
						note.value = -p;
						note.transform.position = player.transform.position + new Vector3(0, note.GetComponent<IsoSprite>().hover, 0);
						note.transform.parent = player.map.transform;
						note.Show();
						GameState.instance.DeductCogs(p);
						penalty += 2;
					}
				}
			}
		}

		if (player.crossing != null) {
			// Entering a crossing resets crossingSoundPlayed, so the go sound in OnGUI plays once
			// per visit.
			if (!onCrossing) {
				onCrossing = true;
				crossingSoundPlayed = false;
			}
			// crossingT moves at 2 per second, so the traffic light fully slides in or out in half
			// a second.
			crossingT = Mathf.Min(1, crossingT + 2 * Time.deltaTime);
		} else {
			crossingT = Mathf.Max(0, crossingT - 2 * Time.deltaTime);
			onCrossing = false;
		}

		if (player.crossWalk) {
			if (tutorials.Length > 1) {
				tutorials[1].enabled = true;
			}
			crossingGame.Show();
		} else {
			crossingGame.Hide();
		}

		if (player.crossWalk && crossingGame.completed) {
			player.crossWalk.StartCrossing();
		}
		// GUI rects have y growing downward, so y is flipped against GUIMetrics.Height before
		// handing the rect to the player.
		player.crossingRect = new Rect(crossingGame.rect.x, GUIMetrics.Height - crossingGame.rect.y - crossingGame.rect.height, crossingGame.rect.width, crossingGame.rect.height);
	}

	/// <summary>
	/// t rises to 0.5 at 2 per second, taking 0.25 s, holds for d seconds, then falls at 1 per
	/// second over 0.5 s; mistakeT is 2t, so alpha runs 0 to 1 and back. For d = 2.5 the warning
	/// lasts 3.25 s.
	/// </summary>
	private IEnumerator ShowMistake(float d)
	{
		mistakeShowing = true;
		float t = 0;
		while (t < 0.5f) {
			t = Mathf.Min(0.5f, t + Time.deltaTime * 2);
			mistakeT = 2 * t;
			yield return null;
		}
		yield return new WaitForSeconds(d);
		while (t > 0) {
			t = Mathf.Max(0, t - Time.deltaTime);
			mistakeT = 2 * t;
			yield return null;
		}
		mistakeShowing = false;
	}

	private void OnGUI()
	{
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = GUIMetrics.IsHandheld ? handheldSkin : skin;
		if (Event.current.type == EventType.Repaint) {
			// The border sprites are drawn only on Repaint events.
			GUIMetrics.DrawSprite(new Rect(0, 0, 69, GUIMetrics.Height), left);
			GUIMetrics.DrawSprite(new Rect(0, 0, GUIMetrics.Width, 56), top);
			GUIMetrics.DrawSprite(new Rect(GUIMetrics.Width - 62, 0, 64, GUIMetrics.Height), right);
			GUIMetrics.DrawSprite(new Rect(0, GUIMetrics.Height - 94, GUIMetrics.Width, 96), bottom);
		}
		GUI.Label(new Rect(90, 90, 230, 140), "x" + GameState.instance.Cogs, GUI.skin.GetStyle("Cogs"));

		if (activeObjective != null) {
			// The offset is measured from the screen's horizontal centre, 200 px below the top. Y
			// is negated because screen y grows upward and GUI y downward.
			Vector3 delta = Camera.main.WorldToScreenPoint(activeObjective.transform.position) - new Vector3(Screen.width/2, Screen.height-200, 0);
			Vector2 normDelta = new Vector2(delta.x, -delta.y).normalized;
			Rect r = GUIMetrics.IsHandheld ? new Rect((GUIMetrics.Width - 254*2)/2, 82, 508/2, 136/2) : new Rect((GUIMetrics.Width - 508/2)/2, 82, 508/2, 136/2);
			GUI.Box(r, "THIS WAY!", GUI.skin.FindStyle("ThisWay"));
			Vector3 t = GUIMetrics.IsHandheld ? new Vector3(1.5f, 1.5f, 1.5f) : Vector3.one;
			// Each texture's rect is centred on the TRS pivot, so it rotates about its own centre.
			// The angle adds 90 degrees to Atan2: an objective straight to the right gives
			// normDelta (1,0) and a 90 degree turn.
			GUI.matrix = Matrix4x4.TRS(new Vector3(GUIMetrics.Width / 2 * GUIMetrics.Scale, t.x * 300 * GUIMetrics.Scale, 0), Quaternion.Euler(new Vector3(0,0,90 + Mathf.Atan2(normDelta.y, normDelta.x)/Mathf.PI * 180)), t) * GUIMetrics.Matrix;
			GUI.DrawTexture(new Rect(-indicatorShadow.width / 2, -indicatorShadow.height / 2, indicatorShadow.width, indicatorShadow.height), indicatorShadow, ScaleMode.ScaleToFit, true);
			GUI.matrix = Matrix4x4.TRS(new Vector3(GUIMetrics.Width / 2 * GUIMetrics.Scale, t.x * 200 * GUIMetrics.Scale, 0), Quaternion.Euler(new Vector3(0, 0, 90 + Mathf.Atan2(normDelta.y, normDelta.x) / Mathf.PI * 180)), t) * GUIMetrics.Matrix;
			GUI.DrawTexture(new Rect(-indicator.width / 2, -indicator.height / 2, indicator.width, indicator.height), indicator, ScaleMode.ScaleToFit, true);
		}
		// Restores the unrotated matrix so later GUI is not drawn at the arrow's angle.
		GUI.matrix = GUIMetrics.Matrix;
		if(mistakeShowing) {
			// The warning's alpha follows mistakeT; colour is reset to opaque afterwards so other
			// GUI is unaffected.
			GUI.color = new Color(1,1,1,mistakeT);
			GUI.Box(new Rect(GUIMetrics.Width - 542 * 2, GUIMetrics.Height - 278 * 2, 542 * 2, 278 * 2), mistakeWarning, GUI.skin.GetStyle("MistakeBlank"));
			GUI.Box(new Rect(GUIMetrics.Width - 542 * 2, GUIMetrics.Height - 278 * 2, 542 * 2, 278 * 2), mistakeHeader, GUI.skin.GetStyle("MistakeHeader"));
			GUI.color = new Color(1, 1, 1, 1);
		}

		if (crossingT > 0) {
			string styleName = string.Empty;
			// Go is used when the crossing is safe. Wait is used when there is no crossing (the
			// light is sliding out) or the crossing is neither waiting nor safe. Wait1 is used
			// otherwise. Each rect rises from the bottom edge in proportion to crossingT.
			if (player.crossing != null && player.crossing.Safe) {
				styleName = "TrafficLightGo";
				trafficLightRect = new Rect(98, GUIMetrics.Height - crossingT * 940, 540, 990);
				if (!crossingSoundPlayed) {
					crossingSoundPlayed = true;
					audio.PlayOneShot(crossingSound);
				}
			} else if (player.crossing == null || (!player.crossing.Waiting && !player.crossing.Safe)) {
				styleName = "TrafficLightWait";
				trafficLightRect = new Rect(300, GUIMetrics.Height - crossingT * 912, 338, 962);
			} else {
				styleName = "TrafficLightWait1";
				trafficLightRect = new Rect(198, GUIMetrics.Height - crossingT * 956, 440, 1006);
			}
			player.trafficLightRect = new Rect(trafficLightRect.x, GUIMetrics.Height - trafficLightRect.y - trafficLightRect.height, trafficLightRect.width, trafficLightRect.height);
			if (GUI.Button(trafficLightRect, string.Empty, styleName)) {
				// A press starts the light cycle only once the light has fully slid in.
				if (player.crossing != null && crossingT == 1 && !trafficLightPushed) {
					player.crossing.BeginCycle();
				}
			}
		}
	}
}
