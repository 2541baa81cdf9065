/*
 * Shows a sequence of tutorial messages over a dimmed overlay while a tutorial is not yet
 * complete, advancing on a click or after about four seconds of no advance. The FadeIn and FadeOut
 * coroutines drive the shared opacity and turn input on and off through clickable. Update moves
 * index forward and eases the fractional t toward it, and OnGUI cross-fades the messages on either
 * side of t. Dismissing the last message fades the screen out and marks the tutorial complete in
 * GameState.
 */
using UnityEngine;
using System.Collections;

public class TutorialScreen : MonoBehaviour
{
    public GUISkin skin;
    public Texture2D overlay;

    private bool showing = false;
    private float opacity = 0;

    public int tutorialIndex;

    public TutorialMessage[] messages;

    private int index = 0;

    /// <summary>
    /// Fractional message position that trails index by at most one second per step; a click only
    /// counts once t has caught up with index.
    /// </summary>
    private float t = 0;

    private bool clickable = false;

    /// <summary>
    /// Seconds since the last advance; once it passes 4 it acts like a click.
    /// </summary>
    private float autoPlay = 0;

    [System.Serializable]
    public class TutorialMessage
    {
        public string message;
        public bool agents;
    }

    public bool Showing
    {
        get
        {
            return showing;
        }
    }

    public void Show()
    {
        StartCoroutine(FadeIn(0.5f, 0));
    }

    void Start()
    {
        index = 0;

        // The completion flag for this screen is looked up by tutorialIndex.
        if(!GameState.instance.Tutorials[tutorialIndex])
            Show();
    }

    void OnEnable()
    {

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || autoPlay > 4)
        {
            if (t >= index && clickable)
            {
                autoPlay = 0;
                if (index < messages.Length - 1)
                {
                    index++;
                }
                else if (showing)
                {
                    // FadeOut clears clickable at once, so clicks during its delay cannot start a
                    // second fade or complete the tutorial twice.
                    StartCoroutine(FadeOut(1, 0.5f));

                    GameState.instance.CompleteTutorial(tutorialIndex);
                }
            }
        }

        if (t < index)
            t = Mathf.Min(index, t + Time.deltaTime);

        autoPlay += Time.deltaTime;
    }

    private void OnGUI()
    {

		GUI.matrix = GUIMetrics.Matrix;
	    GUI.skin = skin;

        GUI.depth = -2;

        if (showing)
        {
            GUI.color = new Color(1, 1, 1, opacity);

            GUI.DrawTexture(new Rect(0, 0, GUIMetrics.Width, GUIMetrics.Height), overlay);
            GUI.Label(new Rect((GUIMetrics.Width - 1000)/2, 50, 1000, 300), "TAP TO CONTINUE...", GUI.skin.GetStyle("TapToContinue"));

            // With t = 1.25, message 1 draws at 75% and message 2 at 25% of opacity; when t is
            // whole, i1 equals i2 and one message shows fully.
            int i1 = Mathf.FloorToInt(t);
            int i2 = Mathf.CeilToInt(t);

            for (int i = 0; i < messages.Length; i++)
            {
                if (i == i1 || i == i2)
                {
                    TutorialMessage m = messages[i];
                    if (i == i1)
                        GUI.color = new Color(1, 1, 1, opacity * (1 - (t % 1)));
                    else
                        GUI.color = new Color(1, 1, 1, opacity * (t % 1));

                    if (m.agents)
                    {
						// The matrix is reset before each label because ScaleAroundPivot changes
						// GUI.matrix, and the scaling would otherwise build up across labels.
						GUI.matrix = GUIMetrics.Matrix;
						if(GUIMetrics.IsHandheld)
						{
							GUIUtility.ScaleAroundPivot(new Vector2(1.4f, 1.4f), new Vector2(0, GUIMetrics.Height));
						}
                        GUI.Label(new Rect(0, GUIMetrics.Height - 710, 1245, 710), m.message, GUI.skin.GetStyle("Agents"));
                    }
                    else
                    {
						GUI.matrix = GUIMetrics.Matrix;
						if(GUIMetrics.IsHandheld)
						{
							GUIUtility.ScaleAroundPivot(new Vector2(1.4f, 1.4f), new Vector2(GUIMetrics.Width, GUIMetrics.Height));
						}
                        GUI.Label(new Rect(GUIMetrics.Width - 1057, GUIMetrics.Height - 648, 1057, 648), m.message, GUI.skin.GetStyle("Klang"));
                    }

                    GUI.color = new Color(1, 1, 1, opacity);
                }
            }
        }
    }

    private IEnumerator FadeIn(float d, float delay)
    {
        showing = true;

        yield return new WaitForSeconds(delay);

        // This local shadows the field t and only counts elapsed fade time.
        float t = 0;

        while (t < d)
        {
            t += Time.deltaTime;

            opacity = t / d;

            yield return null;
        }

        clickable = true;

    }

    private IEnumerator FadeOut(float d, float delay)
    {
        clickable = false;

        yield return new WaitForSeconds(delay);

        float t = 0;

        while (t < d)
        {
            t += Time.deltaTime;

            opacity = 1 - (t / d);

            yield return null;
        }

        showing = false;
    }
}
