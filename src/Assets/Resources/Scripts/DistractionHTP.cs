/*
 * How-to-play page for the distraction game. Inside an 1800 by 932 area centred in GUI space, it
 * draws the tutorial image on the left and two text lines on the right, each styled from the skin.
 */
using UnityEngine;

public class DistractionHTP : HowToPlay
{

	private string line1 = "You need to keep your eyes on the road when you're crossing - don't be getting distracted by other things around you!";
	private string line2 = "Tap the arrow buttons to keep Klang's eyes on the crossing.";

	protected override void OnHTPGUI()
	{
			GUI.BeginGroup(new Rect((GUIMetrics.Width - 1800) / 2, (GUIMetrics.Height - 932) / 2, 1800, 932));
			GUI.Box(new Rect(0, 140, 808, 804), string.Empty, GUI.skin.GetStyle("TutorialDistraction"));
			GUI.Label(new Rect(860, 40, 940, 880), line1, GUI.skin.GetStyle("DistractionLine1"));
			GUI.Label(new Rect(860, 40, 940, 880), line2, GUI.skin.GetStyle("DistractionLine2"));
			GUI.EndGroup();
	}
}
