/*
 * Shows the end-of-level panel over the scene for a win or a loss. Show acts only on its first
 * call: on a win it records the part and awards cogs through GameState straight away, then starts
 * FadeIn. FadeIn waits out the delay, plays the result sound and ramps opacity from 0 to 1, and
 * the buttons respond only after a further input delay. Update ties the blur spread to that
 * opacity, and OnGUI draws everything at that opacity. Each button sets static GameState flags and
 * then hands a scene index to the LoadingScreen on the same object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BlurEffect))]
public class GameOverScreen : MonoBehaviour {
	
	public GUISkin skin;
	public string success = "AMAZING!";
	public string fail = "UNLUCKY";
	public string part = "SPINKLEGROTS";
	public string partEnglish = "SPARK PLUGS";
	public string partDescription = "NOW KLANG CAN REPAIR\u0003 THE BOOSTER IGNITIONS!";
	public string failDescription = "Wuh-oh! The ship is still visible";
	public string failCTA = "try again and hide it from the enemy agents";
	
	/// <summary>
	/// Fade level from 0 to 1, written by FadeIn and read as the GUI alpha and the blur spread.
	/// </summary>
	float opacity = 0f;
	
	public Texture2D overlay;
	public Texture2D partImage;
	public Texture2D failureImage;
	public Texture2D homeIcon;

	bool didSucceed;
	
	BlurEffect blur;
	
	bool showing = false;
	
	public int nextZone;
	public int nextLevel;
	
	public int levelSelect;
	public int levelShip;
	
	public int partIndex;
	public int cogs;
	
	/// <summary>
	/// True only when this win collected a part that was not owned before; a repeat win shows the
	/// bonus-cogs text instead.
	/// </summary>
	bool partEarned;
	
	public bool Showing {
		get {
			return showing;
		}
	}
	
	public AudioClip buttonSound;
	
	// Use this for initialization
	void Start () {
		blur = GetComponent<BlurEffect>();
		// Blur stays off until FadeIn turns it on halfway through the fade.
		blur.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		audio.mute = !Sound.instance.SoundEnabled;
		
		if(showing) {
			// Spread follows the fade: at opacity 0.5 it is 0.3, and at full opacity it is 0.6.
			blur.blurSpread = 0.6f * opacity;
		}
	}
	
	public void Show(bool succeeded, float delay, float inputDelay = 1f) {
		// Later calls do nothing once showing, so parts and cogs are awarded at most once by this
		// screen.
		if(!showing) {
			didSucceed = succeeded;
			showing = true;
			if(succeeded) {
				// CollectPart returns false if the part was already owned, and that result picks
				// the panel layout in OnGUI.
				partEarned = GameState.instance.CollectPart(partIndex);
				GameState.instance.AwardCogs(cogs);
			}
			StartCoroutine(FadeIn(0.5f, delay, inputDelay));
		}
	}
	
	bool inputEnabled = false;
	
	IEnumerator FadeIn(float d, float delay, float inputDelay) {
	
		inputEnabled = false;
	
		yield return new WaitForSeconds(delay);
		
		if(didSucceed) {	
			Sound.instance.PlaySuccess();
		} else {
				Sound.instance.PlayFailure();	
		}

		// Opacity is still 0 on a first show, so the blur starts disabled.
		blur.enabled = opacity > 0f;
	
		float t = 0f;
		while(t < d) {
			t += Time.deltaTime;
			// With d = 0.5 and 20 ms frames, opacity climbs by 0.04 per frame and reaches 1 after
			// 25 frames; the last step can pass 1 if t overshoots d.
			opacity = t / d;
			
			// Blur is enabled only during the second half of the fade.
			blur.enabled = t > d/2f;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(inputDelay);
		// Buttons ignore clicks until the fade and then inputDelay have both passed.
		inputEnabled = true;
	}
	
	void OnGUI() {
		// Nothing is drawn until Show has been called.
		if(!showing)
			return;
		
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;
		// A negative depth puts this GUI in front of OnGUI calls that have a higher depth.
		GUI.depth = -1;
		
		GUI.color = new Color(1,1,1,opacity);
		
		GUI.DrawTexture(new Rect(0,0,GUIMetrics.Width,GUIMetrics.Height),overlay,ScaleMode.StretchToFill);		
		
		// On handheld devices the whole panel is scaled by 1.5 about the screen centre.
		if(GUIMetrics.IsHandheld)
			GUIUtility.ScaleAroundPivot(Vector2.one*1.5f, new Vector2(GUIMetrics.Width/2f,GUIMetrics.Height/2f));
		
			// Centres the fixed 1409 by 913 panel within the GUI area.
			GUI.BeginGroup(new Rect((GUIMetrics.Width-1409)/2f,(GUIMetrics.Height-913)/2,1409,913),string.Empty,GUI.skin.GetStyle("Panel"));
				if(didSucceed) {
					
					GUI.Label(new Rect(0,0,1409,200),"AMAZING!",GUI.skin.GetStyle("Title"));
						
						if(partEarned) {
							GUI.DrawTexture(new Rect(50,300,480,360),partImage,ScaleMode.ScaleToFit);
		
							GUI.BeginGroup(new Rect(530,300,500,360));
								GUI.Label(new Rect(0,0,500,360),"YOU'VE UNLOCKED:",GUI.skin.GetStyle("UnlockLabel"));
								GUI.Label(new Rect(0,0,500,360),part + "!",GUI.skin.GetStyle("PartName"));
								GUI.Label(new Rect(0,0,500,360),"(" + partEnglish + ")",GUI.skin.GetStyle("PartEnglishName"));
								GUI.Label(new Rect(0,0,500,360),partDescription,GUI.skin.GetStyle("PartDescription"));
							GUI.EndGroup();
						} else {
							GUI.BeginGroup(new Rect(100,300,1030,360));
								GUI.Label(new Rect(0,0,500,360),"YOU'VE EARNED BONUS COGS!",GUI.skin.GetStyle("PartName"));
							GUI.EndGroup();
						}
		
						GUI.BeginGroup(new Rect(1061,308,267,324),string.Empty,GUI.skin.GetStyle("CogPanel"));
								GUI.Label(new Rect(0,0,267,324),"x" + cogs,GUI.skin.GetStyle("CogAmount"));
								GUI.Label(new Rect(0,0,267,324),"COGS EARNED",GUI.skin.GetStyle("CogLabel"));
						GUI.EndGroup();	
		
						// GUI.Button is evaluated first, so the button still draws and takes the
						// click, but the action runs only once inputEnabled is true.
						if(GUI.Button(new Rect(100,688,379,151),"GO TO SHIP",GUI.skin.GetStyle("ButtonTealLarge")) && inputEnabled) {
							audio.PlayOneShot(buttonSound);
							GameState.home = false;
							// Only the ship buttons set customise; every button here clears home.
							GameState.customise = true;
							StartLoading(levelShip);		
						}
						if(GUI.Button(new Rect(1100,688,228,151),"NEXT",GUI.skin.GetStyle("ButtonTealSmall")) && inputEnabled)  {
							audio.PlayOneShot(buttonSound);
							GameState.home = false;
							StartLoading(levelSelect);
						}
				} else {
				 	GUI.DrawTexture(new Rect(50,200,600,638),failureImage,ScaleMode.ScaleToFit);
					
					GUI.Label(new Rect(0,0,1409,200),"UNLUCKY",GUI.skin.GetStyle("Title"));

					GUI.BeginGroup(new Rect(430,300,900,360));
						GUI.Label(new Rect(0,0,900,360),failDescription,GUI.skin.GetStyle("FailLabel"));
						GUI.Label(new Rect(0,0,900,360),failCTA,GUI.skin.GetStyle("FailCTA"));
					GUI.EndGroup();
					
					if(GUI.Button(new Rect(100,688,311,151),"BACK TO ZONES",GUI.skin.FindStyle("ButtonOrangeMedium")) && inputEnabled) {
						audio.PlayOneShot(buttonSound);
						GameState.home = false;
						StartLoading(levelSelect);		
					}
					if(GUI.Button(new Rect(431,688,311,151),"GO TO SHIP",GUI.skin.GetStyle("ButtonOrangeMedium")) && inputEnabled) {
						audio.PlayOneShot(buttonSound);
						GameState.home = false;
						GameState.customise = true;
						StartLoading(levelShip);		
					}
					if(GUI.Button(new Rect(1035,688,293,151),"REPLAY",GUI.skin.GetStyle("ButtonTealMedium")) && inputEnabled)  {
						audio.PlayOneShot(buttonSound);
						GoogleUniversalAnalytics.Instance.sendEventHit("Replay Game", "Click", null, -1);
						// Replay reloads the current scene index.
						StartLoading(Application.loadedLevel);
					}
				} 
			GUI.EndGroup();
	}
	
	void StartLoading(int level) {
		// Loads with a zero delay; the last argument is passed as false.
		GetComponent<LoadingScreen>().Load(level,0f,false);
	}
}
