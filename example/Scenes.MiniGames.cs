using UnityEngine;

public static partial class Scenes
{
	// Levels 1-9: the mini-game of part 0-8.
	static void MiniGame(int part)
	{
		Common();
		GameObject go = MainCamera(new Vector3(0, 0, -10), false);
		Loading(go);
	}

	// Level 13: liftoff.
	static void Liftoff()
	{
		Common();
		GameObject go = MainCamera(new Vector3(0, 0, -10), false);
		Loading(go);
	}
}
