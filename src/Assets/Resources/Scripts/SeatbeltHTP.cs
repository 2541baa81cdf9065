/*
 * How-to-play page for the seatbelt game. Inside an 1800 by 932 area centred in GUI space, it
 * draws the seatbelt image on the left, partly above the area, with two text lines on the right.
 */
using UnityEngine;

public class SeatbeltHTP : HowToPlay
{
	private string line1 = "It's time to go, but you need to get the babybots strapped in for the journey";
	private string line2 = "Trace the lines to keep them buckled up in their seats before lift-off!";

	protected override void OnHTPGUI()
	{
			GUI.BeginGroup(new Rect((GUIMetrics.Width - 1800) / 2, (GUIMetrics.Height - 932) / 2, 1800, 932));
			GUI.Box(new Rect(0, -132, 670, 1024), string.Empty, GUI.skin.GetStyle("TutorialSeatbelt"));
			GUI.Label(new Rect(860, 100, 940, 600), line1, GUI.skin.GetStyle("SeatbeltLine1"));
			GUI.Label(new Rect(860, 100, 940, 600), line2, GUI.skin.GetStyle("SeatbeltLine2"));
			GUI.EndGroup();
	}
}
