using System.Collections;
using UnityEngine;

/// <summary>
/// The Reset screen.
/// </summary>
public class ResetScreen : MonoBehaviour
{
    /// <summary>
    /// The skin.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// The overlay.
    /// </summary>
    public Texture2D overlay;

    /// <summary>
    /// Whether the screen is being displayed
    /// </summary>
    private bool showing;

    /// <summary>
    /// The overlay opacity.
    /// </summary>
    private float opacity;

	/// <summary>
	/// The button sound clip played
	/// </summary>
    public AudioClip buttonSound;

    /// <summary>
    /// The title message.
    /// </summary>
    public string resetConfirm = "ARE YOU SURE YOU WANT TO COMPLETELY RESET THE GAME?";

    /// <summary>
    /// The description shown.
    /// </summary>
    public string resetDescription = "ALL PROGRESS AND COGS WILL BE LOST";

    /// <summary>
    /// Gets a value indicating whether this <see cref="ResetScreen"/> is showing.
    /// </summary>
    /// <value><c>true</c> if showing; otherwise, <c>false</c>.</value>
    public bool Showing
    {
        get { return this.showing; }
    }

    /// <summary>
    /// Show the screen.
    /// </summary>
    public void Show()
    {
        // Fades in over 0.5 s with no delay. showing becomes true immediately.
        this.StartCoroutine(this.FadeIn(0.5f, 0.0f));
    }

    /// <summary>
    /// Raises the GUI event.
    /// </summary>
    private void OnGUI()
    {
        GUI.matrix = GUIMetrics.Matrix;
        GUI.skin = this.skin;

        // Draws over the end screen (-1) and under the loading screen (-4).
        GUI.depth = -3;
        if (this.showing)
        {
            GUI.color = new Color(1.0f, 1.0f, 1.0f, this.opacity);
            GUI.DrawTexture(
                new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height),
                this.overlay,
                ScaleMode.StretchToFill,
                true);

            GUI.color = new Color(1.0f, 1.0f, 1.0f, this.opacity);

            // Panel
            GUI.Box(
                new Rect((GUIMetrics.Width - 1956.0f) / 2.0f, (GUIMetrics.Height - 860.0f) / 2.0f, 1956.0f, 566.0f),
				string.Empty,
                GUI.skin.GetStyle("RESET"));

            // Reset Text
            GUI.Label(
                new Rect((GUIMetrics.Width - 1050.0f) / 2.0f, (GUIMetrics.Height - 860.0f) / 2.0f - 100.0f, 1050.0f, 600.0f),
                this.resetConfirm,
                GUI.skin.GetStyle("ResetConfirm"));

            GUI.Label(
                new Rect((GUIMetrics.Width - 1050.0f) / 2.0f, (GUIMetrics.Height - 860.0f) / 2.0f, 1050.0f, 600.0f),
                this.resetDescription,
                GUI.skin.GetStyle("ResetDescription"));

            // Reset Button
            if (GUI.Button(new Rect(GUIMetrics.Width / 2.0f - 610.0f, GUIMetrics.Height / 2.0f + 180.0f, 590.0f, 220.0f), "RESET", GUI.skin.GetStyle("ButtonOrange")))
            {
                // Requires an AudioSource on this GameObject.
                this.audio.PlayOneShot(this.buttonSound);

                GoogleUniversalAnalytics.Instance.sendEventHit("Reset Game", "Click", null, -1);
                // The state is reset before scene 0 is loaded, with no tip. The fade-out is faster
                // here (0.25 s) than for Cancel (0.5 s).
                GameState.home = true;
                GameState.instance.Reset();
                // Requires a LoadingScreen on the same GameObject.
                this.GetComponent<LoadingScreen>().Load(0, 0, false);
                this.StartCoroutine(this.FadeOut(0.25f, 0.0f));
            }

            // Cancel
            if (GUI.Button(new Rect(GUIMetrics.Width / 2.0f + 20.0f, GUIMetrics.Height / 2.0f + 180.0f, 590.0f, 220.0f), "CANCEL", GUI.skin.GetStyle("ButtonTeal")))
            {
                this.audio.PlayOneShot(this.buttonSound);
                this.StartCoroutine(this.FadeOut(0.5f, 0.0f));
            }
        }
    }

    /// <summary>
    /// Fades the in.
    /// </summary>
    /// <returns><c>The in</c>.</returns>
    /// <param name="d">The duration.</param>
    /// <param name="delay">The delay.</param>
    private IEnumerator FadeIn(float d, float delay)
    {
        this.showing = true;
        yield return new WaitForSeconds(delay);
        float t = 0;
        while (t < d)
        {
            t += Time.deltaTime;
            // Opacity rises linearly. For example, with d = 0.5, t = 0.25 gives 0.5.
            this.opacity = t / d;
            yield return null;
        }
    }

    /// <summary>
    /// Fades the out.
    /// </summary>
    /// <returns><c>The out</c>.</returns>
    /// <param name="d">The duration.</param>
    /// <param name="delay">The delay.</param>
    private IEnumerator FadeOut(float d, float delay)
    {
        yield return new WaitForSeconds(delay);

        float t = 0;
        while (t < d)
        {
            t += Time.deltaTime;
            this.opacity = 1.0f - t / d;
            yield return null;
        }

        // showing is cleared only after the fade ends, so the panel keeps drawing while it fades.
        this.showing = false;
    }
}
