using System.Collections;
using UnityEngine;

/// <summary>
/// The end game screen.
/// </summary>
public class EndGameScreen : MonoBehaviour
{
    /// <summary>
    /// The overlay.
    /// </summary>
    public Texture2D overlay;

    /// <summary>
    /// The skin.
    /// </summary>
    public GUISkin skin;
    
    /// <summary>
    /// The button sound.
    /// </summary>
    public AudioClip buttonSound;

    /// <summary>
    /// Whether the game is complete or not.
    /// </summary>
    private bool showing;

    /// <summary>
    /// The reset screen.
    /// </summary>
    private ResetScreen reset;

    /// <summary>
    /// The end frame timer.
    /// </summary>
    private float t = 0;

    /// <summary>
    /// Gets a value indicating whether this <see cref="EndGameScreen"/> is showing.
    /// </summary>
    /// <value><c>true</c> if showing; otherwise, <c>false</c>.</value>
    public bool Showing
    {
        get { return this.showing; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="EndGameScreen"/> is active.
    /// That is, all other UI elements are not used.
    /// </summary>
    /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
    private bool Active
    {
        // False while the reset screen is up, so the buttons underneath it ignore clicks.
        get { return !this.reset.Showing; }
    }

    private void Start()
    {
        // Requires a ResetScreen on the same GameObject.
        this.reset = this.GetComponent<ResetScreen>();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // Follows the global sound setting every frame.
        this.audio.enabled = Sound.instance.SoundEnabled;

        if (this.showing)
        {
            this.t += Time.deltaTime;
        }
    }

    /// <summary>
    /// Show the screen.
    /// </summary>
    public void Show()
    {
        // This guard makes the analytics event fire once, however often Show is called.
        if (!this.showing)
        {
            this.showing = true;
            GoogleUniversalAnalytics.Instance.sendEventHit("End Frame", "Complete", null, -1);
        }
    }

    /// <summary>
    /// Shows the screen one frame later.
    /// </summary>
    private IEnumerator ShowDelayed()
    {
        yield return null;
        this.showing = true;
    }

    /// <summary>
    /// Raises the GUI event.
    /// </summary>
    private void OnGUI()
    {
        GUI.matrix = GUIMetrics.Matrix;
        GUI.skin = this.skin;
		// Lower depth draws on top. The reset screen (-3) and the loading screen (-4) therefore
		// draw over this screen.
		GUI.depth = -1;

        if (this.showing)
        {
            // Overlay
            GUI.DrawTexture(
                new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height),
                this.overlay,
                ScaleMode.StretchToFill,
                true);

            // Alpha stays negative (invisible) until 3 s after showing, then fades in over 0.5 s.
            // For example, t = 3.25 gives 0.5.
            float d = Mathf.Min(1.0f, (t - 3.0f) / 0.5f);
            GUI.color = new Color(1, 1, 1, d);

            // Header
            GUI.Box(
                new Rect((GUIMetrics.Width - 1146.0f) / 2.0f, (GUIMetrics.Height - 300.0f) / 2.0f - 150.0f, 1146.0f, 300.0f),
				string.Empty,
                GUI.skin.GetStyle("EndGameHeader"));

            // Reset Button
            if (GUI.Button(new Rect(GUIMetrics.Width / 2.0f - 610.0f, GUIMetrics.Height / 2.0f + 80.0f, 590.0f, 220.0f), "RESET GAME", GUI.skin.GetStyle("ButtonOrange")) && this.Active)
            {
                this.reset.Show();
            }

            // Continue
            if (GUI.Button(new Rect(GUIMetrics.Width / 2.0f + 20.0f, GUIMetrics.Height / 2.0f + 80.0f, 590.0f, 220.0f), "KEEP PLAYING", GUI.skin.GetStyle("ButtonTeal")) && this.Active)
            {
                // Game state is set before scene 0 is reloaded.
                GameState.home = false;
                GameState.zone = 0;
                Application.LoadLevel(0);
            }
        }
    }
}
