/*
 * Builds level 0. It makes the analytics object and the ship, with a standard and an upgrade
 * sprite object for each of nine parts. The camera object gets the level select GUI, filled with
 * nine level and part entries and seven upgrades from the tables below, then four tutorials,
 * settings, reset confirmation, blur and loading. The part tables are public because the mini-game
 * builder reads them by part number.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// These two tables run in parallel, indexed by part 0-8. Each must have nine entries, since
	/// the loops here and Screens index them by part.
	/// </summary>
	public static readonly string[] PartNames = { "SPINKLEGROTS", "WOBBLECOIL", "GLIMMERDOME", "FIZZLEPIPE", "CLONKWHEEL", "ZIZZERFAN", "BLUSTERVANE", "THRUMBOX", "GLOWPOD" };
	public static readonly string[] PartEnglish = { "SPARK PLUGS", "SPRINGS", "WINDSCREEN", "EXHAUST", "GEARS", "FAN", "WEATHER VANE", "ENGINE", "LAMP" };
	/// <summary>
	/// Costs in the same order as the seven upgrade names below. Each name's index reads its cost
	/// here, so this table needs at least as many entries.
	/// </summary>
	public static readonly int[] UpgradeCosts = { 50, 100, 150, 200, 300, 400, 500 };

	// Level 0: level select, the ship, settings and the first tutorials.
	static void LevelSelect()
	{
		Common();
		Make("Analytics").AddComponent<Analytics>();

		GameObject shipObject = Make("Ship", null, new Vector3(-2, 0, 0));
		Ship ship = shipObject.AddComponent<Ship>();
		for (int i = 0; i < 9; i++)
		{
			// Both sprites of part i sit at the same x, 0.03 * (i - 4): from -0.12 for part 0 to
			// 0.12 for part 8, centred on part 4.
			ship.standard[i] = SpriteObject("ShipStandard" + i, shipObject.transform, new Vector3(0.03f * (i - 4), 0, 0)).gameObject;
			ship.upgrades[i] = SpriteObject("ShipUpgrade" + i, shipObject.transform, new Vector3(0.03f * (i - 4), 0, 0)).gameObject;
		}

		// One unit a page: an orthographic view one unit wide.
		GameObject go = MainCamera(new Vector3(-1, 0, -10), true);
		// Half the view height: the view is 0.75 units high, at the camera's x of -1.
		go.GetComponent<Camera>().orthographicSize = 0.375f;
		LevelSelectGUI gui = go.AddComponent<LevelSelectGUI>();
		Chassis(gui, "LevelSelectSkin", false);
		gui.handheldSkin = Skin("LevelSelectHandheldSkin");
		gui.homeIcon = Art("HomeIcon");
		gui.logo = Art("Logo");
		gui.ship = ship;
		// Level 13 is the liftoff level that Liftoff builds.
		gui.seatbeltLevel = 13;
		gui.buttonSound = Clip("Button");
		gui.zoneSelectSound = Clip("ZoneSelect");
		gui.zoneSwoosh = Clip("ZoneSwoosh");
		gui.purchaseSound = Clip("Purchase");
		// Both intro sprites sit at x -1, the centre of the camera's view.
		gui.introSprites = new[] { SpriteObject("IntroKlang", null, new Vector3(-1, 0, 0)), SpriteObject("IntroTitle", null, new Vector3(-1, 0.2f, 0)) };
		gui.levels = new LevelSelectGUI.Level[9];
		gui.partItems = new LevelSelectGUI.PartItem[9];
		for (int i = 0; i < 9; i++)
		{
			// Every level asks for 100 cogs, and every poster is 192 x 200.
			gui.levels[i] = new LevelSelectGUI.Level { sprite = SpriteArt("LevelPoster" + i, 192, 200), icon = SpriteArt("LevelIcon" + i), part = PartNames[i], description = "FIND THE " + PartEnglish[i], cogCount = 100 };
			gui.partItems[i] = new LevelSelectGUI.PartItem { name = PartNames[i], descriptionObtained = "THE " + PartEnglish[i] + " ARE FIXED", descriptionNeeded = "FIND THE " + PartEnglish[i], icon = SpriteArt("PartIcon" + i), disabledIcon = SpriteArt("PartIconDisabled" + i) };
		}
		string[] upgrades = { "Rocket Fins", "Bubble Dome", "Twin Boosters", "Star Lights", "Laser Paint", "Space Wings", "Moon Wheels" };
		gui.upgradeButtons = new LevelSelectGUI.UpgradeButton[upgrades.Length];
		for (int i = 0; i < upgrades.Length; i++)
			gui.upgradeButtons[i] = new LevelSelectGUI.UpgradeButton { name = upgrades[i], description = "MAKE KLANG'S SHIP SHINE", icon = SpriteArt("Upgrade" + i), cost = UpgradeCosts[i] };

		// Tutorials 0-3 belong to this screen. The explore levels use 4 and 5, and the mini-games
		// 6-9.
		Tutorial(go, 0, "HELLO! I'M KLANG. MY SHIP IS BROKEN AND I NEED TO GET HOME.", "THE AGENTS ARE LOOKING FOR US. WE MUST FIND THE SHIP PARTS QUICKLY!", "TAP A LEVEL TO START LOOKING FOR THE FIRST PART.");
		Tutorial(go, 1, "WELL DONE! A NEW ZONE IS OPEN.", "THE ROADS HERE ARE BUSIER. TAKE CARE!");
		Tutorial(go, 2, "ANOTHER ZONE IS OPEN! IT IS NIGHT HERE.", "STAY WHERE THE DRIVERS CAN SEE YOU.");
		Tutorial(go, 3, "YOU HAVE ALL THE PARTS! BUY LIFTOFF TO FLY HOME.");

		SettingsScreen settings = go.AddComponent<SettingsScreen>();
		settings.overlay = Art("SettingsOverlay");
		settings.homeIcon = Art("HomeIcon");
		settings.backArrow = Art("BackArrow");
		settings.skin = Skin("SettingsSkin");
		settings.buttonSound = Clip("Button");
		settings.soundToggle = Clip("SoundToggle");
		settings.htpCopy = "WALK KLANG HOME BY TAPPING THE MAP. CROSS THE ROAD ONLY AT CROSSINGS, AND PLAY THE MINI-GAMES TO WIN THE SHIP PARTS.";
		settings.feedbackCopy = "TELL US WHAT YOU THINK OF KLANG: THE ROAD HOME.";

		// The same reset confirmation is added to the liftoff level's camera.
		ResetConfirm(go);
		go.AddComponent<BlurEffect>();
		Loading(go);
	}
}
