/*
 * A sliding button panel where the player must press STOP, LOOK, LISTEN and THINK in that order,
 * laid out in random positions. Show opens it, Update slides t up or down over half a second, and
 * OnGUI draws the panel and handles presses. A wrong press sets failed, which Update turns into
 * Reset: hide, reshuffle, show again. Finishing sets completed, which Update turns into Despawn:
 * hide and stay locked for almost five seconds. The public on flag decides whether presses count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrossingGame : MonoBehaviour
{
		
		private float t = 0;
		private bool showing = false;
		public GUISkin skin;
		public Texture2D overlay;
		public Rect rect = new Rect(0,0,0,0);
		private int index;
		[System.NonSerialized]
		public bool on = true;
		[System.NonSerialized]
		public bool completed;
		[System.NonSerialized]
		public bool completing = false;
		[System.NonSerialized]
		public bool failed;
		public AudioClip buttonSound;
		public AudioClip failSound;
		public AudioClip successSound;
		/// <summary>
		/// While true, it blocks Show, Hide and any new Reset or Despawn until the running one
		/// ends.
		/// </summary>
		private bool resetting = false;

		private Button[] buttons = {
				new Button("STOP", 0),
				new Button("LOOK", 1),
				new Button("LISTEN", 2),
				new Button("THINK", 3)
		};
		
		private Button[] set;
		
		private void Start()
		{
			
		}
		
		private void Update()
		{
				if (showing) {
					t = Mathf.Min(1.0f, t + (Time.deltaTime / 0.5f));
				} else {
					t = Mathf.Max(0.0f, t - (Time.deltaTime / 0.5f));
					// Once the panel is fully hidden the layout is dropped, so the next
					// populateSet shuffles afresh.
					if (t == 0) {
						set = null;
					}
				}
				
				// failed is checked first, so a failed round resets even if completed is also set.
				if (failed && !resetting) {
					StartCoroutine(Reset());
				} else if (completed && !resetting) {
					StartCoroutine(Despawn());
				}

		}
		
		private IEnumerator Reset()
		{
				resetting = true;
				showing = false;
				completed = false;
				yield return new WaitForSeconds(0.75f);
				populateSet();
				showing = true;
				index = 0;
				yield return new WaitForSeconds(0.75f);
				failed = false;
				resetting = false;
		}
	
		private IEnumerator Despawn()
		{
				resetting = true;
				showing = false;
				completed = false;
				yield return new WaitForSeconds(0.75f);
				populateSet();
				index = 0;
				yield return new WaitForSeconds(4.0f);
				failed = false;
				resetting = false;
		}
		
		public void Show()
		{
				if (!showing && !resetting) {
						showing = true;
						completed = false;
						index = 0;
						populateSet();
				}
		}
		
		private void populateSet() 
		{
				// Fills only an empty layout; if one exists, nothing is reshuffled and the clicked
				// flags stay as they are.
				if (set == null) {
					var sel = new List<Button>(buttons);
					set = new Button[4];
					// Draws without replacement so each button appears once. Button is a class, so
					// clearing clicked here also clears it on the shared objects in buttons.
					for (var i = 0; i < set.Length && sel.Count > 0; i++) {
							var rand = Random.Range(0, sel.Count);
							set[i] = sel[rand];
							set[i].clicked = false;
							sel.RemoveAt(rand);
					}
				}
		}
		
		public void Hide()
		{
				if (showing && !resetting) {
						showing = false;
				}
		}

		void OnGUI()
		{
				GUI.skin = skin; 
				GUI.matrix = GUIMetrics.Matrix;
				GUI.depth = 3;

				if (t > 0) {
					// The group rises from the bottom edge by 300 × t; at t = 0.5, half the
					// 300-tall panel shows.
					GUI.BeginGroup(new Rect(0, GUIMetrics.Height - 300 * t, GUIMetrics.Width, 300));
					GUI.DrawTexture(new Rect(0, 0, GUIMetrics.Width, 300), overlay);
					for (var i = 0; i < set.Length; i++) {
						// Buttons are 312 wide on a 356 pitch, starting at (Width − 1468) / 2 for
						// four buttons. A press counts only when the round hasn't failed, the
						// button wasn't pressed and on is true. After a failure, only presses
						// before the current index stay teal.
						if (GUI.Button(new Rect((GUIMetrics.Width - set.Length * 356 - 44) / 2 + i * 356, 47, 312, 192), set[i].name, GUI.skin.GetStyle(set[i].clicked && (set[i].order < index || !failed) ? "ButtonTeal" : "ButtonOrange")) && !failed && !set[i].clicked && on) {
								// A press is correct when its order equals the number of correct
								// presses so far, so the sequence is fixed whatever the shuffle.
								if (set[i].order == index) {
									completing = true;
									index++;
									if (index == set.Length) {
										audio.PlayOneShot(successSound);
										completed = true;
									} else {
										audio.PlayOneShot(buttonSound);
									}
								} else {
									failed = true;
									audio.PlayOneShot(failSound);
								}
								set[i].clicked = true;
						}
						// Pressed buttons get a tick badge at their top-right corner if correct
						// and a cross if they caused the failure.
						if (set[i].clicked) {
							if (set[i].order < index || !failed) {
								GUI.Box(new Rect((GUIMetrics.Width - set.Length * 356 - 44) / 2 + i * 356 - 55 + 312, 0, 110, 109), string.Empty, GUI.skin.GetStyle("Tick"));
							} else {
								GUI.Box(new Rect((GUIMetrics.Width - set.Length * 356 - 44) / 2 + i * 356 - 52 + 312, 0, 104, 114), string.Empty, GUI.skin.GetStyle("Cross"));
							}
						}
					}
		            GUI.EndGroup();
					
					// Records the panel's full-height area in GUI coordinates while it is visible.
					rect = new Rect((GUIMetrics.Width - set.Length * 356 - 44) / 2, GUIMetrics.Height - 300 , set.Length * 356 - 44, 300);
				}
				
		}
		
		private class Button
		{
				
				public string name;
				public int order;
				public bool clicked;
				
				public Button(string name, int order) {
						this.name = name;
						this.order = order;
						this.clicked = false;
				}							
		}
}
