/*
 * Draws a modal IMGUI settings panel that fades in over a blurred scene and switches between a
 * main menu and credits, how-to-play and feedback pages. The credits, htp and feedback flags pick
 * the page, checked in that order, and the back button clears the first one set or, on the main
 * menu, fades the panel out. The fade coroutines drive opacity, which OnGUI uses as draw alpha and
 * Update turns into blur spread. Every button is ignored while the reset screen is showing.
 */
using UnityEngine;
using System.Collections;

public class SettingsScreen : MonoBehaviour {

	public Texture2D overlay, homeIcon, backArrow;
	public GUISkin skin;

	/// <summary>
	/// Overwritten when a page opens and set back to SETTINGS by the back button.
	/// </summary>
	public string title = "SETTINGS";

	
	bool credits, htp, feedback;
	float opacity;
	BlurEffect blur;
	public AudioClip buttonSound, soundToggle;

	public string htpCopy, feedbackCopy;

	bool showing;
	Vector2 htpScrollOffset;
	bool htpDragging;

	public bool Showing
	{
		get
		{
			return showing;
		}
	}

	ResetScreen reset;

	/// <summary>
	/// Guards every button so clicks meant for the reset screen on top do nothing here; needs Start
	/// to have cached reset.
	/// </summary>
	bool Active
	{
		get
		{
			return !reset.Showing;
		}
	}

	void Start()
	{
		blur = GetComponent<BlurEffect>();
		blur.enabled = false;
		reset = GetComponent<ResetScreen>();
	}
	
	void Update()
	{
		if(showing)
		{
			// Spread stays 0 until opacity passes 0.5, then grows to 0.3 at full opacity.
			blur.blurSpread = Mathf.Max(0, 0.6f*(opacity - 0.5f));
		}
	}
	
	void OnGUI()
	{
		GUI.matrix = GUIMetrics.Matrix;
		GUI.skin = skin;
		GUI.depth = -1;
		
		if(showing)
		{
			GUI.color = new Color(1, 1, 1, opacity);
			GUI.DrawTexture(new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height), overlay);

			if(GUIMetrics.IsHandheld)
			{
				// On handheld devices the panel is enlarged 1.5 times about the screen centre.
				GUIUtility.ScaleAroundPivot(new Vector2(1.5f, 1.5f), new Vector2(GUIMetrics.Width / 2, GUIMetrics.Height / 2));
			}
			
			// Centres the fixed 1409 by 913 panel; everything drawn until EndGroup uses
			// coordinates relative to it.
			GUI.BeginGroup(new Rect((GUIMetrics.Width - 1409) / 2, (GUIMetrics.Height - 913) / 2, 1409, 913), string.Empty, GUI.skin.GetStyle("Panel"));
			
			GUI.Label(new Rect(0, 0, 1409, 200), title, GUI.skin.GetStyle("Title"));
			
			if(credits)
			{
				GUI.Label(new Rect(560, 290, 950, 400), "KLANG: THE ROAD HOME", GUI.skin.GetStyle("CreditsHeader"));
				GUI.Label(new Rect(560, 290, 950, 400), "                                  WAS BROUGHT TO YOU BY NORTHWIND TRAFFIC TRUST & CONTOSO COUNCIL", GUI.skin.GetStyle("Credits"));

				GUI.Box(new Rect(140, 310, 338, 485), string.Empty, GUI.skin.FindStyle("KlangLogo"));
				GUI.Box(new Rect(600, 550, 138, 208), string.Empty, GUI.skin.FindStyle("RSSLogo"));
				GUI.Box(new Rect(848, 600, 328, 108), string.Empty, GUI.skin.FindStyle("SSLogo"));
				GUI.Box(new Rect(540, 800, 562, 32), "DEVELOPED BY:", GUI.skin.FindStyle("WSLogo"));
			}
			else if(htp)
			{
				GUI.Box(new Rect(140, 310, 338, 485), string.Empty, GUI.skin.FindStyle("KlangLogo"));

				// The 1400-tall content is larger than the 540-tall view, so the text has to be
				// scrolled; the returned offset must be stored for the next frame.
				htpScrollOffset = DraggableScrollView(new Rect(560, 290, 900, 540), htpScrollOffset, new Rect(0, 0, 750, 1400), ref htpDragging);
				GUI.Label(new Rect(0, -100, 750, 1400), htpCopy, GUI.skin.GetStyle("HTP"));
				GUI.EndScrollView();
			}
			else if(feedback)
			{
				GUI.Label(new Rect(120, 190, 1200, 640), feedbackCopy, GUI.skin.GetStyle("HTP"));
			}
			else
			{

				GUI.BeginGroup(new Rect(50, 290, 1309, 414));
				// Active is tested after GUI.Button, so the button is still drawn and takes the
				// click even while the reset screen is up.
				if(GUI.Button(new Rect(780, 40, 488, 374), "SOUND\n" + (Sound.instance.SoundEnabled ? "ON" : "OFF"), GUI.skin.GetStyle(Sound.instance.SoundEnabled ? "SoundToggleOn" : "SoundToggleOff")) && Active)
				{
					Sound.instance.Toggle();
					// The toggle sound plays only when sound was just switched on.
					if(Sound.instance.SoundEnabled)
					{
						audio.PlayOneShot(soundToggle);
					}
				}
				GUI.EndGroup();
				
				if(GUI.Button(new Rect(130, 338, 632, 148), "HOW TO PLAY", GUI.skin.GetStyle("SettingsButton")) && Active)
				{
					audio.PlayOneShot(buttonSound);
					htp = true;
					title = "HOW TO PLAY";
				}

				if(GUI.Button(new Rect(130, 498, 632, 148), "FEEDBACK", GUI.skin.GetStyle("SettingsButton")) && Active)
				{
					audio.PlayOneShot(buttonSound);
					feedback = true;
					title = "FEEDBACK";
				}

				if(GUI.Button(new Rect(130, 658, 300, 153), "RESET", GUI.skin.GetStyle("SettingsButtonSmallOrange")) && Active)
				{
					audio.PlayOneShot(buttonSound);
					reset.Show();
				}

				if(GUI.Button(new Rect(462, 658, 300, 153), "CREDITS", GUI.skin.GetStyle("SettingsButtonSmallTeal")) && Active)
				{
					audio.PlayOneShot(buttonSound);
					credits = true;
					title = "CREDITS";
				}
			}
			
			GUI.EndGroup();
			// Restores the unscaled matrix so the back button keeps fixed coordinates on handheld
			// too.
			GUI.matrix = GUIMetrics.Matrix;
			
			if(GUI.Button(new Rect(55, 55, 225, 172), string.Empty, GUI.skin.FindStyle("BackButton")) && Active)
			{
				audio.PlayOneShot(buttonSound);
				// Back leaves the current page; only from the main menu does it fade the panel
				// out.
				if(credits)
				{
					credits = false;
					title = "SETTINGS";
				}
				else if(htp)
				{
					htp = false;
					title = "SETTINGS";
				}
				else if(feedback)
				{
					feedback = false;
					title = "SETTINGS";
				}
				else
				{
					StartCoroutine(FadeOut(0.5f, 0));
				}
			}
		}
	}

	/// <summary>
	/// Adds drag scrolling to GUI.BeginScrollView: a press inside position arms dragging, each drag
	/// event moves the offset against the pointer delta, and any release disarms it. The caller
	/// must store the result and close with GUI.EndScrollView.
	/// </summary>
	Vector2 DraggableScrollView(Rect position, Vector2 guiOffset, Rect scrollView, ref bool dragging)
	{
		switch(Event.current.type)
		{
			case EventType.mouseDown:
				// Only start draggin when we click on the scrollview itself
				if(position.Contains(Event.current.mousePosition))
				{
					dragging = true;
				}
				break;
			case EventType.mouseDrag:
				if(dragging)
				{
					// Subtracting the delta makes the content follow the pointer: dragging up by
					// 20 raises the offset by 20.
					guiOffset -= Event.current.delta;
				}
				break;
			case EventType.mouseUp:
				dragging = false;
				break;
		}

		return GUI.BeginScrollView(position, guiOffset, scrollView);
	}
	
	public void Show()
	{
		if(!showing)
		{
			// Show does nothing during a fade-out, since showing stays true until FadeOut ends.
			StartCoroutine(FadeIn(0.5f, 0));
		}
	}

	IEnumerator FadeIn(float d, float delay)
	{
		// Set before the delay so OnGUI draws at once, at whatever opacity is current.
		showing = true;

		yield return new WaitForSeconds(delay);
	
		blur.enabled = true;
		float t = 0;
		while(t < d)
		{
			t += Time.deltaTime;
			opacity = t / d;
			// The blur only appears in the second half of the fade, after 0.25 s of a 0.5 s fade.
			blur.enabled = t > d / 2;
			yield return null;
		}
	}
	
	IEnumerator FadeOut(float d, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float t = 0;
		while(t < d)
		{
			t += Time.deltaTime;
			opacity = 1f - t / d;
			// Mirrors the fade-in: the blur stays for the first half while opacity keeps falling.
			blur.enabled = t < d / 2;
			yield return null;
		}
		blur.enabled = false;
		// Cleared last, so the panel stays drawn and its buttons clickable until the fade ends.
		showing = false;
	}
}
