using UnityEngine;

public static partial class Scenes
{
	// Levels 10-12: explore zone 0-2.
	static void ExploreZone(int zone)
	{
		Common();
		GameObject go = MainCamera(new Vector3(0, 0, -10), true);
		Loading(go);
	}
}
