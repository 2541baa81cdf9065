using System.Collections;
using UnityEngine;

/// <summary>
/// The pause screen.
/// </summary>
public class PauseScreen : MonoBehaviour
{
    /// <summary>
    /// The title message.
    /// </summary>
	public string title = "PAUSED";

    /// <summary>
    /// The overlay.
    /// </summary>
    public Texture2D overlay;

    /// <summary>
    /// The skin.
    /// </summary>
    public GUISkin skin;

    /// <summary>
    /// The handheld skin.
    /// </summary>
    public GUISkin handheldSkin;

	/// <summary>
	/// The Pausable.
	/// </summary>
	private Pausable pausable;

	/// <summary>
	/// The overlay opacity.
	/// </summary>
	private float opacity;

	/// <summary>
	/// Whether the game is paused or not.
	/// </summary>
	private bool paused;

    /// <summary>
    /// The blur screen effect.
    /// </summary>
    private BlurEffect blur;

    /// <summary>
    /// The level select to go to, when exiting a game.
    /// </summary>
    public int levelSelect;

    /// <summary>
    /// When true, shows the restart button on the pause scren.
    /// </summary>
    public bool showRestart = true;
    
    /// <summary>
    /// The restart icon.
    /// </summary>
    public Texture2D restartIcon;

    /// <summary>
    /// The end game screen.
    /// </summary>
    public GameOverScreen gameOver;

    /// <summary>
    /// The button sound.
    /// </summary>
    public AudioClip buttonSound;

	/// <summary>
	/// The sound toggle sound clip
	/// </summary>
    public AudioClip soundToggleSound;

    /// <summary>
    /// How to play screen.
    /// </summary>
    private HowToPlay howToPlay;

    /// <summary>
    /// Gets a value indicating whether this instance is active (all other screens are off)
    /// </summary>
    /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
    private bool Active
    {
        get
        {
            return (this.howToPlay == null || !this.howToPlay.Showing) &&
                (this.gameOver == null || !this.gameOver.Showing);
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="PauseScreen"/> is showing.
    /// </summary>
    /// <value><c>true</c> if showing; otherwise, <c>false</c>.</value>
    public bool Showing
    {
        get
        {
            return this.paused;
        }
    }

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start ()
	{
		pausable = GetComponent<Pausable>();
        blur = GetComponent<BlurEffect>();
		blur.enabled = false;

        howToPlay = GetComponent<HowToPlay>();
        gameOver = GetComponent<GameOverScreen>();
	}

    /// <summary>
    /// Update this instance.
    /// </summary>
	private void Update()
	{
		audio.mute = !Sound.instance.SoundEnabled;
		if (paused)
		{
			blur.blurSpread = 0.6f * (this.opacity - 0.5f);
		}
	}

    /// <summary>
    /// Raises the GUI event.
    /// </summary>
	private void OnGUI ()
	{
        GUI.matrix = GUIMetrics.Matrix;
        GUI.skin = GUIMetrics.IsHandheld ? this.handheldSkin : this.skin;

		GUI.depth = -1;
		if (this.paused)
		{
			GUI.color = new Color(1, 1, 1, this.opacity);
			GUI.DrawTexture(
                new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height), 
				this.overlay, 
				ScaleMode.StretchToFill, 
				true);

            if (GUIMetrics.IsHandheld)
            {
                GUIUtility.ScaleAroundPivot(new Vector2(1.5f, 1.5f), new Vector2(GUIMetrics.Width / 2.0f, GUIMetrics.Height / 2.0f));
            }
            
			GUI.BeginGroup(
				new Rect((GUIMetrics.Width - 1409.0f) / 2.0f, (GUIMetrics.Height - 913.0f) /2.0f, 1409.0f, 913.0f),
				string.Empty,
				GUI.skin.GetStyle("Panel"));
            
			GUI.Label(
				new Rect(0, 0, 1409.0f, 200.0f),
                this.title,
				GUI.skin.GetStyle("Title"));
			
			// Sound
			GUI.BeginGroup(new Rect(50.0f, 290.0f, 1309.0f, 374.0f));
			GUI.Label(
				new Rect(0, 0, 500.0f, 360.0f),
				"SOUND TOGGLE:",
				GUI.skin.GetStyle("SoundLabel"));
			if (GUI.Button(
				new Rect(600.0f, 0, 488.0f, 374.0f),
				"SOUND\n" + (Sound.instance.SoundEnabled ? "ON" : "OFF"),
				GUI.skin.GetStyle(Sound.instance.SoundEnabled ? "SoundToggleOn" : "SoundToggleOff")) && this.Active)
			{
				if (!Sound.instance.SoundEnabled)
				{
					this.audio.PlayOneShot(this.soundToggleSound);
				}

				Sound.instance.Toggle();
			}
			GUI.EndGroup();
			
			// Restart button
            if (showRestart)
            {
                if (GUI.Button(
                    new Rect(100.0f, 688.0f, 379.0f, 151.0f),
                    new GUIContent("RESTART", this.restartIcon),
                    GUI.skin.GetStyle("ButtonOrangeMedium")) && this.Active)
                {
                    this.audio.PlayOneShot(this.buttonSound);
                    this.GetComponent<LoadingScreen>().Load(Application.loadedLevel, 0, false);
                }

                if (GUI.Button(
                    new Rect(519.0f, 688.0f, 379.0f, 151.0f),
                    "EXIT",
                    GUI.skin.GetStyle("ButtonOrangeMedium")) && this.Active)
                {
                    this.audio.PlayOneShot(this.buttonSound);
                    GameState.home = false;
                    this.GetComponent<LoadingScreen>().Load(levelSelect, 0, false);
                }
            }
            else
            {
                if (GUI.Button(
                    new Rect(100.0f, 688.0f, 379.0f, 151.0f),
                    "EXIT",
                    GUI.skin.GetStyle("ButtonOrangeMedium")) && this.Active)
                {
                    this.audio.PlayOneShot(this.buttonSound);
                    GameState.home = false;
                    this.GetComponent<LoadingScreen>().Load(levelSelect, 0, false);
                }
            }

			// Play Resume button
			if (GUI.Button(
                new Rect(1025.0f, 688.0f, 293.0f, 151.0f),
				"RESUME",
                GUI.skin.GetStyle("ButtonTealMedium")) && this.Active)
            {
                this.audio.PlayOneShot(this.buttonSound);
				this.StartCoroutine(this.FadeOut(0.5f, 0.0f));
			}

			GUI.EndGroup();
		}
		else
		{
            // Pause Button
            Rect pauseRect = GUIMetrics.IsHandheld ? new Rect(GUIMetrics.Width - 290, 85, 205, 213) : new Rect(GUIMetrics.Width - 212, 85, 137, 142);

            if (GUI.Button(
                pauseRect,
                string.Empty,
                GUI.skin.GetStyle("Pause")) && this.Active)
            {
                this.audio.PlayOneShot(this.buttonSound);
                this.paused = true;
                pausable.Pause(paused);
                this.StartCoroutine(this.FadeIn(0.5f, 0.0f));
            }
        }
    }

    /// <summary>
    /// Fades the screen in.
    /// </summary>
    /// <returns><c>The in</c>.</returns>
    /// <param name="d">The duration.</param>
    /// <param name="delay">The delay.</param>
    private IEnumerator FadeIn(float d, float delay)
	{		
		yield return new WaitForSeconds(delay);
		float t = 0;
		
		while (t < d)
		{
			t += Time.deltaTime;
			this.opacity = t / d;
			blur.enabled = t > d / 2.0f;
			yield return null;
		}
	}
	
    /// <summary>
    /// Fades the screen out.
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
			blur.enabled = t < d / 2.0f;
			yield return null;
		}
		
		blur.enabled = false;
        this.paused = false;
        pausable.Pause(paused);
    }
}
