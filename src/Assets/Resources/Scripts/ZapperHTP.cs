/*
 * How-to-play page for the hazard-tapping game. Inside an 1800 by 932 area centred in GUI space,
 * it draws only text: an instruction across the top and two labels for hazards and safety icons.
 */
using UnityEngine;

public class ZapperHTP : HowToPlay
{
	private string line1 = "Tap the hazards as they appear, but be careful, there are some things that actually HELP you cross the road.  Tap those and you'll lose!";
	private string line2 = "Hazards are in red";
	private string line3 = "The safety icons are green";

	protected override void OnHTPGUI()
	{
			GUI.BeginGroup(new Rect((GUIMetrics.Width - 1800) / 2, (GUIMetrics.Height - 932) / 2, 1800, 932));
			GUI.Label(new Rect(0, 56, 1800, 768), line1, GUI.skin.GetStyle("HazardLine1"));
			GUI.Label(new Rect(150, 440, 630, 378), line2, GUI.skin.GetStyle("HazardLine2"));
			GUI.Label(new Rect(910, 326, 414, 558), line3, GUI.skin.GetStyle("HazardLine3"));
			GUI.EndGroup();
	}
}
