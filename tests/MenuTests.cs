/*
 * Drives the level-0 menus through the World host. Each test writes or edits a saved state, starts
 * level 0, then taps, drags and waits while checking what the last repaint drew and what GameState
 * holds. Returning serialises a StateData into this test's own save folder and sets GameState's
 * static home, zone and customise flags before Start(0), so the scene reads both when it loads.
 * Play taps PLAY and waits for the zone screen. Most tests end with NoErrors, which fails if the
 * engine logged any error.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Jobs 2-7: the menus of level 0.
public class MenuTests : World
{
	// A returning player's save, opened at the home screen.
	void Returning(Action<GameState.StateData> edit = null, bool home = true)
	{
		// A firstRun of false and a finished first tutorial make the save look like a player past
		// the intro; the edit callback then changes this same object before it is written.
		GameState.StateData state = new GameState.StateData { firstRun = false };
		state.tutorials[0] = true;
		if (edit != null)
			edit(state);
		// The save must exist before Start(0) reads it; File.Create replaces any earlier save in
		// this folder.
		using (FileStream file = File.Create(Path.Combine(SaveFolder, "gamestate.dat")))
			new BinaryFormatter().Serialize(file, state);
		// The zone test passes home as false and sees zone names without tapping PLAY, so this
		// flag chooses which screen level 0 opens on.
		GameState.home = home;
		GameState.zone = 0;
		GameState.customise = false;
		Start(0);
		Wait(1.5f);
	}

	void Play()
	{
		TapOn("PLAY");
		Wait(2.5f);
	}

	[Fact]
	public void PlayLeadsToZonesWhosePagesTurnAndWhoseOpenLevelsLoad()
	{
		Returning();
		Play();
		Assert.False(Showing("PLAY"));
		Assert.True(Showing("SPINKLEGROTS"));
		TapOn("ButtonNext");
		Wait(1.5f);
		// Without the first zone's parts the second zone is locked, so its message shows and its
		// name is drawn dimmed, with red below 1.
		Assert.True(Showing("COMPLETE ALL THE LEVELS IN THE PREVIOUS ZONE TO PLAY"));
		Assert.True(Shown("FIZZLEPIPE").color.r < 1);
		// Tapping a locked zone's poster must not start a load.
		TapOn("LevelPoster3");
		Wait(1);
		Assert.False(Showing("LOADING..."));
		TapOn("ButtonPrevious");
		Wait(1.5f);
		// A leftward drag of 800 pixels in 12 steps turns the page forward; the rightward drag
		// below turns it back.
		Drag(new Vector2(1700, 700), new Vector2(900, 720), 12);
		Wait(1.5f);
		Assert.True(Showing("FIZZLEPIPE"));
		Drag(new Vector2(600, 700), new Vector2(1400, 690), 12);
		Wait(1.5f);
		Assert.True(Showing("SPINKLEGROTS") && !Showing("FIZZLEPIPE"));
		// The first poster of zone 0 sets levelIndex 1 and shows the loading tip, and 3.5 seconds
		// later level 10 is loaded.
		TapOn("LevelPoster1");
		Wait(1);
		Assert.Equal(0, GameState.zone);
		Assert.Equal(1, GameState.levelIndex);
		Assert.True(Showing("TIP"));
		Wait(3.5f);
		Assert.Equal(10, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void FinishedLevelsOfferReplayAndTheHomeButtonGoesHome()
	{
		// Marking the first part collected makes its level count as finished, so its poster offers
		// a replay for 100 cogs.
		Returning(s => s.parts[0] = true);
		Play();
		Assert.True(Showing("REPLAY LEVEL\nTO EARN:") && Showing("100 COGS"));
		TapOn("LevelSelectHomeButton");
		Wait(2);
		Assert.True(Showing("PLAY"));
		NoErrors();
	}

	[Fact]
	public void BuyingAnUpgradeDeductsItsCostSavesItAndSwapsTheShipSprite()
	{
		// With 120 cogs, two BUY buttons show and the 150 price takes the red cost style; the
		// purchase below leaves 70, so the upgrade bought costs 50.
		Returning(s => { s.cogs = 120; s.parts[1] = true; });
		Play();
		TapOn("CUSTOMISE SHIP");
		Wait(1.5f);
		Assert.True(Showing("GO TO ZONES"));
		Assert.Equal(2, GUI.Drawn.Count(r => r.text == "BUY"));
		Assert.Equal("UpgradeButtonCostRed", GUI.Drawn.First(r => r.text == "150").style);
		Rect buy = Shown("BUY").screen;
		// The drag ends on BUY, yet the cogs stay at 120, so a drag that finishes on the button
		// does not buy.
		Drag(new Vector2(buy.x - 300, buy.y + buy.height / 2), new Vector2(buy.x + buy.width / 2, buy.y + buy.height / 2));
		Assert.Equal(120, GameState.instance.Cogs);
		TapOn("BUY");
		Wait(0.5f);
		Assert.Equal(70, GameState.instance.Cogs);
		Assert.True(GameState.instance.Upgrades[0]);
		Assert.DoesNotContain(GUI.Drawn, r => r.text == "BUY");
		Assert.True(ShipSprite("ShipUpgrade2").renderer.enabled);
		Assert.False(ShipSprite("ShipStandard2").renderer.enabled);

		TapOn("PartsTabUnselected");
		Wait(0.5f);
		Assert.Contains(GUI.Drawn, r => r.text == "WOBBLECOIL");
		Assert.True(Showing("THE SPRINGS ARE FIXED") && Showing("FIND THE SPARK PLUGS") && !Showing("THE SPARK PLUGS ARE FIXED"));
		GUIRecord ticked = GUI.Drawn.Single(r => r.style == "CheckboxTicked");
		// The tick sits 90 pixels below the WOBBLECOIL label, within 1 pixel.
		Assert.Equal(Shown("WOBBLECOIL").screen.y, ticked.screen.y - 90, 1);
		float before = Shown("SPINKLEGROTS").screen.y;
		Drag(new Vector2(500, 900), new Vector2(500, 700));
		// A 200-pixel upward drag scrolls the list by 200; if SPINKLEGROTS is gone, the ?? gives
		// -1 so the assert fails instead of throwing.
		Assert.Equal(before - 200, Shown("SPINKLEGROTS")?.screen.y ?? -1f, 1);
		NoErrors();
	}

	static GameObject ShipSprite(string name)
	{
		// First throws if no SpriteRenderer has this name.
		return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().First(r => r.name == name).gameObject;
	}

	[Fact]
	public void LiftoffIsBoughtWithAllPartsAndCogsThenGoLoadsTheSeatbelts()
	{
		// 10050 cogs, all nine parts and tutorials 1 to 3 done; three ButtonNext taps reach the
		// liftoff page, and buying leaves 50, so liftoff costs 10000.
		Returning(s => { s.cogs = 10050; for (int i = 0; i < 9; i++) s.parts[i] = true; s.tutorials[1] = s.tutorials[2] = s.tutorials[3] = true; });
		Play();
		for (int i = 0; i < 3; i++)
		{
			TapOn("ButtonNext");
			Wait(1);
		}
		Assert.True(Showing("REQUIRES ALL 9 SHIP PARTS"));
		TapOn("LiftoffPurchase");
		Wait(0.5f);
		Assert.Equal(50, GameState.instance.Cogs);
		Assert.True(GameState.instance.Unlocked);
		TapOn("GO!");
		Wait(2);
		Assert.Equal(13, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void LiftoffStaysGreyedWithoutEveryPart()
	{
		Returning(s => { s.cogs = 20000; for (int i = 0; i < 8; i++) s.parts[i] = true; s.tutorials[1] = s.tutorials[2] = true; });
		Play();
		for (int i = 0; i < 3; i++)
		{
			TapOn("ButtonNext");
			Wait(1);
		}
		GUIRecord purchase = GUI.Drawn.Single(r => r.style == "LiftoffPurchase");
		Assert.Equal("Box", purchase.kind);
		Assert.True(purchase.color.a < 1);
		// Tap(Rect) aims at the box's centre directly, since TapOn would match by text before
		// style.
		Tap(purchase.screen);
		Wait(0.5f);
		Assert.False(GameState.instance.Unlocked);
		Assert.Equal(20000, GameState.instance.Cogs);
	}

	[Fact]
	public void SettingsToggleSoundAndOpenEachPageAndGoBack()
	{
		Returning();
		TapOn("SETTINGS");
		Wait(1);
		TapOn("SOUND\nON");
		Wait(0.2f);
		Assert.True(Showing("SOUND\nOFF"));
		// Sound off is saved as "0" in sound.dat and mutes both the main and success sources.
		Assert.Equal("0", File.ReadAllText(Path.Combine(SaveFolder, "sound.dat")));
		Assert.True(Sound.instance.main.mute && Sound.instance.success.mute);
		TapOn("SOUND\nOFF");
		Wait(0.2f);
		Assert.False(Sound.instance.main.mute);

		TapOn("HOW TO PLAY");
		Wait(0.2f);
		float before = GUI.Drawn.First(r => r.style == "HTP").screen.y;
		Drag(new Vector2(1100, 900), new Vector2(1100, 700));
		Assert.Equal(before - 200, GUI.Drawn.First(r => r.style == "HTP").screen.y, 1);
		TapOn("BackButton");
		Wait(0.2f);
		Assert.True(Showing("SETTINGS") && Showing("FEEDBACK"));
		TapOn("FEEDBACK");
		Wait(0.2f);
		Assert.True(Showing("TELL US WHAT YOU THINK OF KLANG: THE ROAD HOME."));
		TapOn("BackButton");
		Wait(0.2f);
		TapOn("CREDITS");
		Wait(0.2f);
		Assert.True(Showing("KLANG: THE ROAD HOME"));
		TapOn("BackButton");
		Wait(0.2f);
		// The first BackButton leaves the credits and the second leaves settings for the home
		// screen.
		TapOn("BackButton");
		Wait(1);
		Assert.False(Showing("FEEDBACK"));
		Assert.True(Showing("PLAY"));
		NoErrors();
	}

	[Fact]
	public void ResetAsksFirstThenClearsProgressAndStartsAfresh()
	{
		// CANCEL must keep the 300 cogs; the second RESET tap below confirms the dialog.
		Returning(s => { s.cogs = 300; s.parts[0] = true; s.upgrades[1] = true; });
		TapOn("SETTINGS");
		Wait(1);
		TapOn("RESET");
		Wait(1);
		Assert.True(Showing("ARE YOU SURE YOU WANT TO COMPLETELY RESET THE GAME?"));
		TapOn("CANCEL");
		Wait(1);
		Assert.False(Showing("ARE YOU SURE YOU WANT TO COMPLETELY RESET THE GAME?"));
		Assert.Equal(300, GameState.instance.Cogs);
		TapOn("RESET");
		Wait(1);
		TapOn("RESET");
		Wait(3);
		Assert.Equal(0, GameState.instance.Cogs);
		// Reset clears parts, upgrades and the first tutorial, then replays the intro movie and
		// the first tutorial line as on a first run.
		Assert.False(GameState.instance.Parts[0] || GameState.instance.Upgrades[1] || GameState.instance.Tutorials[0]);
		Assert.Equal(new[] { "Intro.mp4" }, Handheld.Movies);
		Assert.True(Showing("HELLO! I'M KLANG. MY SHIP IS BROKEN AND I NEED TO GET HOME."));
		NoErrors();
	}

	[Fact]
	public void TutorialMovesOnByTapOrTimeAndIsNotShownOnceComplete()
	{
		// Without Returning the save folder is empty, so this is a first run with the tutorial
		// showing.
		Start(0);
		Wait(1.5f);
		Tap(1000, 700);
		Wait(1.2f);
		Assert.True(Showing("THE AGENTS ARE LOOKING FOR US. WE MUST FIND THE SHIP PARTS QUICKLY!"));
		// No tap here: waiting four seconds alone moves the tutorial to its next line.
		Wait(4);
		Assert.True(Showing("TAP A LEVEL TO START LOOKING FOR THE FIRST PART."));
		Tap(1000, 700);
		Wait(2);
		Assert.False(Showing("TAP TO CONTINUE..."));
		Assert.True(GameState.instance.Tutorials[0]);
		GameState.home = true;
		Start(0);
		Wait(1.5f);
		Assert.False(Showing("TAP TO CONTINUE..."));
		NoErrors();
	}

	[Fact]
	public void OpeningAZoneTurnsItsTutorialOnAndMovesToIt()
	{
		// Three parts of the first zone with home false: zone select opens on the new zone with
		// its message, not the night-zone message.
		Returning(s => { s.parts[0] = s.parts[1] = s.parts[2] = true; }, false);
		Assert.True(Showing("WELL DONE! A NEW ZONE IS OPEN."));
		Assert.True(Showing("FIZZLEPIPE") && !Showing("SPINKLEGROTS"));
		Assert.False(Showing("ANOTHER ZONE IS OPEN! IT IS NIGHT HERE."));

		// Opened at home, the screen stays there, the tutorial over it; then PLAY leads to the new zone.
		Returning(s => { s.parts[0] = s.parts[1] = s.parts[2] = true; });
		// Taps up to three times to close tutorial lines and stops as soon as TAP TO CONTINUE...
		// is gone.
		for (int i = 0; i < 3 && Showing("TAP TO CONTINUE..."); i++)
		{
			Tap(1000, 700);
			Wait(1.5f);
		}
		// Camera x is checked to two decimal places.
		Assert.Equal(-1, Camera.main.transform.position.x, 2);
		Play();
		Assert.True(Showing("FIZZLEPIPE") && !Showing("SPINKLEGROTS"));
		NoErrors();
	}
}
