using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// The overlay.
    /// </summary>
    public Texture2D overlay;

    /// <summary>
    /// The background.
    /// </summary>
    public Texture2D background;

    /// <summary>
    /// The fill bar for the loading bar.
    /// </summary>
    public Texture2D loadingBarFill;

    /// <summary>
    /// The skin.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// The loading screen fade time.
    /// </summary>
    public float fadeTime = 0.5f;

    /// <summary>
    /// The tips.
    /// </summary>
    public Tip[] tips;

    /// <summary>
    /// The asynchronous loader.
    /// </summary>
    private AsyncOperation loader;

    /// <summary>
    /// The loading bar time.
    /// </summary>
    private float t = 0;

    /// <summary>
    /// Whether to show the loading tip screen
    /// </summary>
    private bool showTip = false;

    /// <summary>
    /// The minimum time a loading screen is shown for
    /// </summary>
    private float minLoadTime = 3.0f;

    /// <summary>
    /// Whether the level is currently loading
    /// </summary>
    private bool loading = false;

    /// <summary>
    /// Whether the level has been loaded
    /// </summary>
    private bool done = false;

    /// <summary>
    /// The time at which the level load began
    /// The loading bar is filled with respect to the start time (regardless of minimum load time)
    /// </summary>
    private float start;

    /// <summary>
    /// The tip which was randomly selected
    /// </summary>
    private int tip;

    /// <summary>
    /// Load the specified level, optionally after a delay and/or showing a tip beforehand.
    /// </summary>
    /// <param name="level">Level to load.</param>
    /// <param name="delay">The delay before loading.</param>
    /// <param name="showTip">Show tip before loading.</param>
	public void Load(int level, float delay = 0, bool showTip = false)
    {
        this.showTip = showTip;
        // The tip screen stays up for at least 3 s, and the plain overlay for at least 1 s.
        this.minLoadTime = showTip ? 3.0f : 1.0f;

        // While a load is running, only showTip and minLoadTime change. No second coroutine starts
        // and the chosen tip stays.
        if (!loading)
        {
            // The int overload excludes its maximum, so the index falls in [0, tips.Length). A tip
            // screen needs at least one entry in tips.
            this.tip = UnityEngine.Random.Range(0, this.tips.Length);
            this.StartCoroutine(this.LoadAsync(level, delay));
            // t drives the fade-in alpha, t / fadeTime, from zero.
            this.t = 0.0f;
        }

        // Clearing done lets the tip panel draw again.
        this.done = false;
    }

    /// <summary>
    /// Raises the level was loaded event.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        // Setting t to fadeTime starts the fade-out at full alpha. LoadDone then counts t down to
        // zero. done hides the tip panel meanwhile.
        this.t = this.fadeTime;
        this.loading = true;
        this.done = true;
        this.StartCoroutine(this.LoadDone());
    }

    /// <summary>
    /// Whether the load is done
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadDone()
    {
        while (t > 0.0f)
        {
            t = Mathf.Max(0.0f, t - Time.deltaTime);
            yield return null;
        }

		loading = false;
	}

	/// <summary>
	/// Loads a level asynchronously
	/// a load bar will show for fixed amount of time
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="delay">Delay.</param>
	private IEnumerator LoadAsync (int level, float delay)
	{
		this.loading = true;

        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Fades in until t reaches fadeTime before the real load starts.
        while (t < fadeTime)
        {
            t = Mathf.Min(fadeTime, t + Time.deltaTime);
            yield return null;
        }

        this.start = Time.time;

        // start was just set, so this waits for about the whole minLoadTime. For example, that is
        // 3 s when a tip is shown.
        if (Time.time - start < minLoadTime)
        {
            yield return new WaitForSeconds(minLoadTime - (Time.time - start));
        }
        
        loader = Application.LoadLevelAsync(level);
        // Requires an AudioListener on this GameObject. It is disabled once the async load begins.
        this.GetComponent<AudioListener>().enabled = false;

        while (!loader.isDone)
        {
            yield return null;
        }

        this.loading = false;
        // The loading screen removes its own GameObject once the level has finished loading.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Raises the GUI event.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = this.skin;
        GUI.matrix = GUIMetrics.Matrix;

		// The lowest depth of these screens, so it draws over the reset (-3) and end (-1) screens.
		GUI.depth = -4;
        if (loading)
        {
            GUI.color = new Color(1, 1, 1, Mathf.Min(t / fadeTime, 1.0f));

            if (!this.showTip)
            {
                // Overlay during the start and end of level
                GUI.DrawTexture(
                    new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height),
                    this.overlay,
                    ScaleMode.ScaleAndCrop,
                    true);
            }
            else
            {
                // Background and tip
                GUI.DrawTexture(
                    new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height),
                    this.background,
                    ScaleMode.ScaleAndCrop,
                    true);
                
                if (!this.done)
                {
                    if (GUIMetrics.IsHandheld)
                    {
                        // Enlarges the tip 1.25× around the top centre on handhelds. The matrix is
                        // restored below, so only the tip labels and icon are scaled.
                        GUIUtility.ScaleAroundPivot(new Vector2(1.25f, 1.25f), new Vector2(GUIMetrics.Width / 2.0f, 200.0f));
                    }

                    GUI.Label(
                        new Rect((GUIMetrics.Width - 1350.0f) / 2.0f, 0, 1350.0f, GUIMetrics.Height),
                        "TIP",
                        GUI.skin.GetStyle("TipIcon"));
                    GUI.Label(
                        new Rect((GUIMetrics.Width - 1350.0f) / 2.0f, 0, 1350.0f, GUIMetrics.Height),
                        this.tips[this.tip].description,
                        GUI.skin.GetStyle("Tip"));

                    if (this.tips[this.tip].icon != null)
                    {
                        GUI.DrawTexture(
                            new Rect((GUIMetrics.Width - 560.0f) / 2.0f, (GUIMetrics.Height - 400.0f) / 2.0f, 560.0f, 400.0f),
                            this.tips[this.tip].icon,
                            ScaleMode.ScaleToFit);
                    }
                    
                    GUI.matrix = GUIMetrics.Matrix;

                    GUI.BeginGroup(
                        new Rect(0, GUIMetrics.Height - 350.0f, GUIMetrics.Width, 350.0f),
                        GUI.skin.GetStyle("TipOverlay"));

                    // p is 0 until start is set, then elapsed / minLoadTime capped at 1. For
                    // example, 1.5 s into a 3 s load gives 0.5.
                    float p = System.Math.Min(1.0f, this.start != 0.0f ? (Time.time - this.start) / this.minLoadTime : 0.0f);

                    // Loading bar and titles
                    GUI.Label(
                        new Rect(GUIMetrics.Width / 2.0f - 542, 0, 450.0f, 350.0f),
                        "LOADING...",
                        GUI.skin.FindStyle("LoadingTitle"));
                    GUI.Box(
                        new Rect(GUIMetrics.Width / 2.0f - 92.0f, 143.0f, 634.0f, 64.0f),
						string.Empty,
                        GUI.skin.FindStyle("LoadingbarBackground"));
                    // Width and texture coordinates both scale by p, so the fill texture is
                    // cropped rather than squashed.
                    GUI.DrawTextureWithTexCoords(
                        new Rect(GUIMetrics.Width / 2.0f - 117.0f, 143.0f, 634.0f * p, 64.0f),
                        this.loadingBarFill,
                        new Rect(0, 0, p, 1.0f),
                        true);                                  

                    // Loading ship
                    GUI.Box(
                        new Rect(GUIMetrics.Width / 2.0f - 92.0f + 634.0f * p - 100.0f, 56.0f, 200.0f, 182.0f),
						string.Empty,
                        GUI.skin.FindStyle("LoadingShip"));
                    
                    GUI.EndGroup();
                }
            }
        }
    }

    /// <summary>
    /// A tip pair with an icon.
    /// </summary>
    [System.Serializable]
    public class Tip
    {
        /// <summary>
        /// The icon.
        /// </summary>
        public Texture2D icon;

        /// <summary>
        /// The description.
        /// </summary>
        public string description = string.Empty;
    }
}
