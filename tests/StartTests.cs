/*
 * Checks level 0's start and saved progress: a first run plays the intro and opens zone select
 * with the first tutorial, a later run opens the home screen, progress set through GameState and
 * Sound is read back by a new run from the save folder, a save of the wrong type starts afresh,
 * and the loading screen keeps its timing.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Jobs 1, 8 and 9: the start, saved progress and the loading screen.
public class StartTests : World
{
	[Fact]
	public void FirstRunPlaysTheIntroAndOpensZoneSelectWithTheFirstTutorial()
	{
		Start(0);
		Wait(2);
		Assert.Equal(new[] { "Intro.mp4" }, Handheld.Movies);
		// The first show lists the intro movie and the second does not, so a movie is reported
		// once.
		Assert.Contains("movie Intro.mp4", Input("show"));
		Assert.DoesNotContain("movie", Input("show"));
		Assert.True(Showing("PARTS") && Showing("0 of 9") && Showing("x0"));
		Assert.True(Showing("HELLO! I'M KLANG. MY SHIP IS BROKEN AND I NEED TO GET HOME."));
		Assert.False(Showing("PLAY"));
		NoErrors();
	}

	[Fact]
	public void LaterRunsOpenTheHomeScreen()
	{
		Start(0);
		Wait(1);
		// Setting home before the second start makes level 0 open on the home screen.
		GameState.home = true;
		Start(0);
		Wait(1);
		Assert.Empty(Handheld.Movies);
		Assert.True(Showing("PLAY") && Showing("SETTINGS"));
		Assert.False(Showing("PARTS"));
		NoErrors();
	}

	[Fact]
	public void ProgressWrittenByOneRunIsReadByTheNext()
	{
		Start(0);
		Wait(1);
		GameState state = GameState.instance;
		for (int i = 0; i < 9; i++)
			state.CollectPart(i);
		// 10250 cogs with all nine parts; Unlock succeeds and 250 remain, so liftoff costs 10000.
		state.AwardCogs(10250);
		Assert.True(state.Unlock());
		state.SetUpgrade(3);
		state.CompleteTutorial(6);
		Sound.instance.SetSoundEnabled(false);
		Application.LoadLevel(0);
		// After level 0 reloads, the file in the save folder holds those 250 cogs.
		Wait(0.5f);
		using (FileStream file = File.OpenRead(Path.Combine(SaveFolder, "gamestate.dat")))
			Assert.Equal(250, ((GameState.StateData)new BinaryFormatter().Deserialize(file)).cogs);

		Start(0);
		Wait(1);
		// The new start builds a new GameState, so the values below come from the file.
		Assert.NotSame(state, GameState.instance);
		Assert.Equal(250, GameState.instance.Cogs);
		Assert.Equal(9, GameState.instance.ObtainedParts);
		Assert.True(GameState.instance.Unlocked && GameState.instance.Upgrades[3] && GameState.instance.Tutorials[6]);
		Assert.False(GameState.instance.Upgrades[2] || GameState.instance.Tutorials[5]);
		Assert.False(Sound.instance.SoundEnabled);
		Assert.True(Sound.instance.main.mute);
		NoErrors();
	}

	// Unrefused, the list would fail the cast to the state; refused, the game starts afresh.
	[Fact]
	public void SaveDataOfAnotherTypeIsRefusedAndTheGameStartsAfresh()
	{
		using (FileStream file = File.Create(Path.Combine(SaveFolder, "gamestate.dat")))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "cogs" });
		Start(0);
		Wait(2);
		Assert.Equal(new[] { "Intro.mp4" }, Handheld.Movies);
		Assert.True(Showing("0 of 9") && Showing("x0"));
		NoErrors();
	}

	[Fact]
	public void LoadingScreenShowsATipForItsMinimumTimeThenTheLevelFadesIn()
	{
		Start(0);
		Wait(1);
		LoadingScreen before = Find<LoadingScreen>();
		// After loading starts, the screen still exists at 3.4 seconds and is gone by 3.7; the
		// loaded level's overlay is still fading, then disappears.
		before.Load(0, 0, true);
		Wait(1);
		Assert.True(Showing("TIP") && Showing("LOADING..."));
		Assert.Contains(GUI.Drawn, r => r.kind == "Texture" && r.text == "LoadingBarFill");
		Wait(2.4f);
		Assert.True(before);
		Wait(0.3f);
		Assert.False(before);
		Assert.Equal(0, Application.loadedLevel);
		GUIRecord overlay = GUI.Drawn.First(r => r.text == "LoadingOverlay");
		Assert.True(overlay.color.a < 1);
		Assert.False(Showing("TIP"));
		Wait(1);
		Assert.DoesNotContain(GUI.Drawn, r => r.text == "LoadingOverlay");
		NoErrors();
	}
}
