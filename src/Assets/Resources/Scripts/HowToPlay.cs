/*
 * A tutorial overlay that pauses the game while shown. Start opens it when GameState says this
 * tutorialIndex is not yet completed; otherwise the help button opens it, but only while neither
 * the pause nor the game over screen is showing. It fades in over half a second, and only then
 * does a mouse release mark the tutorial complete and fade it out, unpausing at the end.
 * Subclasses override OnHTPGUI to draw their page under the shared header.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HowToPlay : MonoBehaviour
{
		public GUISkin skin;
		public Texture2D overlay;
		private bool showing = false;
		private float opacity = 0;
		public int tutorialIndex = 0;
		public string title = "how to play";
		private bool clickable = false;
		private Pausable pausable;
		public AudioClip buttonSound;
		private GameOverScreen gameOver;
		private PauseScreen pause;
		private HowToPlay howToPlay;

		private bool Active {
			get {
			    return (pause == null || !pause.Showing) && (gameOver == null || !gameOver.Showing);
			}
		}
		
		public bool Showing {
			get {
				return showing;
			}
		}
		
		public void Show()
		{
				pausable.Pause(true);
				StartCoroutine(FadeIn(0.5f, 0));
		}
		
		private void Start()
		{
				pausable = GetComponent<Pausable>();			
				if (!GameState.instance.Tutorials[tutorialIndex]) {
					Show();
				}
				gameOver = GetComponent<GameOverScreen>();
				pause = GetComponent<PauseScreen>();			
		}
		
		private void Update()
		{
				audio.mute = !Sound.instance.SoundEnabled;	
		}
		
		private void OnGUI()
		{
				GUI.matrix = GUIMetrics.Matrix;
				GUI.skin = skin;
				// Lower depth draws on top, so this overlay covers GUI at higher depths such as
				// the crossing panel at 3.
				GUI.depth = -3;
				
				if (showing) {
					GUI.color = new Color(1, 1, 1, opacity);
					GUI.DrawTexture(new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height), overlay);
					
					GUI.Box(new Rect((GUIMetrics.Width - 1448) / 2, 114, 1448, 254), title, GUI.skin.GetStyle("Header"));
					GUI.Box(new Rect(GUIMetrics.Width / 2 + 644, 56, 178, 182), string.Empty, GUI.skin.GetStyle("Close"));	
					
					// A mouse release anywhere closes the overlay, not only on the Close box, but
					// only once the fade-in has finished.
					if (Event.current.type == EventType.MouseUp && clickable) {
						audio.PlayOneShot(buttonSound);
						GameState.instance.CompleteTutorial(tutorialIndex);
						StartCoroutine(FadeOut(0.5f, 0));	
					}
					
					OnHTPGUI();
				} else {
					if (Active && GUI.Button(new Rect(55, GUIMetrics.Height - 188, 135, 133), string.Empty, GUI.skin.GetStyle("Help"))) {
						audio.PlayOneShot(buttonSound);
						Show();
					}
					
				}

		}
		
		protected virtual void OnHTPGUI()
		{
			
		}
		
		private IEnumerator FadeIn(float d, float delay) {
			// Set before the delay so OnGUI draws the overlay from opacity 0 as it fades in.
			showing = true;
		 	yield return new WaitForSeconds(delay);
		  	var t = 0f;
		  	while (t < d) {
		    	t += Time.deltaTime;
		    	opacity = t/d;	
		    	yield return null;
		  	}
		  	clickable = true;
		}
	
		private IEnumerator FadeOut(float d, float delay) {
			clickable = false;
		 	yield return new WaitForSeconds(delay);
		  	var t = 0f;
		  	while (t < d) {
		    	t += Time.deltaTime;
		    	opacity = 1 - t/d;
		    	yield return null;
		  	}
			// Unpauses only after the fade-out ends, so the game stays frozen while the overlay
			// fades.
			pausable.Pause(false);
			showing = false;
		}
}
