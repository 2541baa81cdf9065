/*
 * How-to-play page for the cloaking game. Inside an 1800 by 932 area centred in GUI space, it
 * draws the cloak tutorial image on the left and two text lines to its right, each styled from the
 * skin.
 */
using UnityEngine;

public class ForceFieldHTP : HowToPlay
{
	private string line1 = "It's important to be seen when crossing the road - especially when it's dark.  But Klang needs to keep his spaceship hidden from secret agents' prying eyes! ";
	private string line2 = "Swipe over the ship to activate Klang's cloaking device.";

	protected override void OnHTPGUI()
	{
			GUI.BeginGroup(new Rect((GUIMetrics.Width - 1800) / 2, (GUIMetrics.Height - 932) / 2, 1800, 932));
			GUI.Box(new Rect(0, 156, 950, 768), string.Empty, GUI.skin.GetStyle("TutorialCloak"));
			GUI.Label(new Rect(860, 100, 940, 880), line1, GUI.skin.GetStyle("CloakLine1"));
			GUI.Label(new Rect(860, 100, 940, 880), line2, GUI.skin.GetStyle("CloakLine2"));
			GUI.EndGroup();
	}
}
