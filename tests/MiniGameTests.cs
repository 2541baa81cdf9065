/*
 * Plays the mini-game levels through the World host. MiniGameWorld adds helpers that turn world
 * points into top-left screen taps, close a level's how-to-play, and read GUI text and bar widths;
 * MiniGameTests uses them to win, lose, pause and replay each kind of game. Next polls the scene
 * for an unhit Hazard of the wanted kind, so taps aim at objects that exist. Results are checked
 * through the texts drawn, GameState's parts and cogs, and the level loaded after a result button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a mini-game: closing its how-to-play, tapping what the camera shows, reading the GUI.
public abstract class MiniGameWorld : World
{
	// Where the screen shows a world point, from the top left.
	protected static Vector2 OnScreen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// WorldToScreenPoint measures y up from the bottom; subtracting from Scenes.ScreenHeight
		// gives the top-left origin that Tap and Drag use, so with a height of 1080 a p.y of 300
		// becomes 780.
		return new Vector2(p.x, Scenes.ScreenHeight - p.y);
	}

	protected static void TapAt(Vector3 world)
	{
		Vector2 p = OnScreen(world);
		Tap(p.x, p.y);
	}

	// Loads a mini-game and closes its how-to-play with a tap.
	protected void Play(int level)
	{
		Start(level);
		Wait(1);
		// It only taps when the panel is drawn, because a level whose tutorial is done opens
		// without it and TapOn would fail its assert.
		if (Showing("how to play"))
			TapOn("how to play");
		Wait(1);
	}

	protected static string Text(string style)
	{
		return GUI.Drawn.First(r => r.style == style).text;
	}

	protected static float Fill(string texture)
	{
		// The last record drawn with this texture is used, and its width stands for how full the
		// bar is; 0 comes back when the bar is not drawn.
		GUIRecord r = GUI.Drawn.LastOrDefault(d => d.text == texture);
		return r != null ? r.screen.width : 0;
	}
}

// Jobs 17-19 and 21-23: Hazard Zapper, Distractions, the cloak, game over, pause and how to play.
public class MiniGameTests : MiniGameWorld
{
	static Hazard Next(bool hazard)
	{
		// It polls up to 50 times, 0.2 seconds apart, so it gives up after about 10 seconds of
		// game time.
		for (int tries = 0; tries < 50; tries++)
		{
			// Hazards already hit are skipped, so each call returns one not yet zapped.
			Hazard h = Object.FindObjectsOfType<Hazard>().FirstOrDefault(x => x.hazard == hazard && !x.WasHit);
			if (h != null)
				return h;
			Wait(0.2f);
		}
		throw new Xunit.Sdk.XunitException("no " + (hazard ? "hazard" : "safety icon") + " came up");
	}

	[Fact]
	public void ZappingHazardsCountsThemAndMaxHitsWins()
	{
		Play(1);
		Wait(0.4f);
		// Just after the start the first hazard sits below its rest spot, y under -0.5, and a
		// second later it is at local zero, so it rises into place.
		Transform risen = Find<Hazard>().transform;
		Assert.True(risen.localPosition.y < -0.5f);
		Wait(1);
		Assert.Equal(Vector3.zero, risen.localPosition);
		// Each of the ten hits must update the count label and show the zapper's line and a burst
		// clone; after the win the first part is collected and no burst remains.
		for (int hits = 1; hits <= 10; hits++)
		{
			Hazard h = Next(true);
			TapAt(h.transform.position);
			Assert.True(h.WasHit);
			Assert.Equal(hits.ToString(), Text("HazardCount"));
			Assert.True(Find<Zapper>().GetComponent<LineRenderer>().enabled);
			Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "ZapBurst(Clone)");
		}
		Wait(2.5f);
		Assert.True(Showing("AMAZING!") && Showing("SPINKLEGROTS!"));
		Assert.True(GameState.instance.Parts[0]);
		Assert.DoesNotContain(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "ZapBurst(Clone)");
		NoErrors();
	}

	[Fact]
	public void ZappingASafetyIconOrRunningOutOfTimeLoses()
	{
		Play(1);
		Hazard icon = Next(false);
		TapAt(icon.transform.position);
		Wait(1.5f);
		Assert.True(Showing("UNLUCKY") && Showing("Wuh! You zapped a safety icon. Klang needs them to cross safely.") && Showing("try again and zap only the hazards"));

		// Level 4 gets no taps for 40 seconds, so its timer runs out.
		Play(4);
		Wait(40);
		Assert.True(Showing("UNLUCKY") && Showing("Wuh! You didn't manage to zap enough of those hazards."));
		Assert.False(GameState.instance.Parts[3]);
		NoErrors();
	}

	[Fact]
	public void TheArrowsBringKlangsGazeBackUntilAllDistractionsAreCleared()
	{
		Play(2);
		Eye eye = Find<Eye>();
		for (int cleared = 0; cleared < 5; cleared++)
		{
			Wait(2);
			Distraction d = Find<Distraction>();
			Assert.NotNull(d);
			Wait(1);
			// Once a distraction is up, the eye's target lies on the same side of x = 0 as the
			// distraction.
			Assert.Equal(System.Math.Sign(d.transform.position.x), System.Math.Sign(eye.target.x));
			// The opposite arrow is tapped every 0.1 seconds while the distraction is fully
			// opaque, at most 40 times; an alpha under 1 ends the loop, and d == null uses Unity's
			// equality, which is true once it is destroyed.
			for (int taps = 0; d.GetComponent<SpriteRenderer>().color.a == 1 && taps < 40; taps++)
			{
				TapOn(d.transform.position.x > 0 ? "ButtonLeft" : "ButtonRight");
				Wait(0.1f);
			}
			Wait(0.5f);
			Assert.True(d == null, "the distraction stayed");
		}
		Assert.True(Fill("ProgressBarFill") < 436);
		Wait(2.5f);
		Assert.True(Showing("AMAZING!") && Showing("WOBBLECOIL!"));
		NoErrors();
	}

	[Fact]
	public void LookingAwayDrainsAttentionUntilTheGameIsLost()
	{
		Play(5);
		Wait(4);
		float attention = Fill("ProgressBarFill");
		Wait(30);
		Assert.True(Fill("ProgressBarFill") < attention);
		Assert.True(Showing("UNLUCKY") && Showing("Wuh-oh! Klang got too distracted to cross safely.") && Showing("try again and keep Klang's eyes on the road"));
		NoErrors();
	}

	// Swipes across the middle of the field, left to right.
	protected static void Swipe()
	{
		// The swipe runs from x -0.4 to 0.4 through the field's centre.
		Drag(OnScreen(new Vector3(-0.4f, 0, 0)), OnScreen(new Vector3(0.4f, 0, 0)));
	}

	static Color[] Pixels(RenderTexture texture)
	{
		// ReadPixels copies from the active render target, so the texture is set as the target
		// first and read into a Texture2D of the same size.
		Graphics.SetRenderTarget(texture);
		Texture2D read = new Texture2D(texture.width, texture.height);
		read.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
		return read.GetPixels();
	}

	[Fact]
	public void SwipingPaintsTheFieldUntilItCloaksTheShip()
	{
		Play(3);
		DrawField field = Find<DrawField>();
		Swipe();
		// One swipe puts red above 0.5 into both the drawing and the field; progress reaches 0.24
		// within a second, and then the cloak shows as a bump under 10 and a scale over 1.
		Assert.Contains(Pixels(field.drawing), c => c.r > 0.5f);
		Assert.Contains(Pixels(field.field), c => c.r > 0.5f);
		Wait(1);
		Assert.True(field.progress >= 0.24f, "progress " + field.progress);
		Wait(1);
		Assert.True(field.renderer.material.GetFloat("_BumpAmt") < 10 && field.transform.localScale.x > 1);
		Wait(3);
		Assert.True(Showing("AMAZING!") && Showing("GLIMMERDOME!"));
		NoErrors();
	}

	[Fact]
	public void TheShipStillShowingWhenTimeRunsOutLoses()
	{
		Play(6);
		// A short stroke from x -0.4 to -0.3 leaves progress under 0.24 when the time runs out.
		Drag(OnScreen(new Vector3(-0.4f, 0.3f, 0)), OnScreen(new Vector3(-0.3f, 0.3f, 0)));
		Wait(31);
		Assert.True(Find<DrawField>().progress < 0.24f);
		Assert.True(Showing("UNLUCKY") && Showing("Wuh-oh! The ship is still visible") && Showing("try again and hide it from the enemy agents"));
		NoErrors();
	}

	[Fact]
	public void AFirstWinUnlocksThePartAndARepeatWinEarnsBonusCogs()
	{
		// Starting level 0 first gives a fresh save, so the first win unlocks the part with 100
		// cogs and the repeat win only adds 100 more, for 200.
		Start(0);
		Wait(1);
		Play(3);
		Swipe();
		Wait(6);
		Assert.True(Showing("YOU'VE UNLOCKED:") && Showing("GLIMMERDOME!") && Showing("x100"));
		Assert.Equal(100, GameState.instance.Cogs);
		TapOn("GO TO SHIP");
		Wait(4);
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Showing("GO TO ZONES"));

		Play(3);
		Swipe();
		Wait(6);
		Assert.True(Showing("YOU'VE EARNED BONUS COGS!"));
		Assert.False(Showing("YOU'VE UNLOCKED:"));
		Assert.Equal(200, GameState.instance.Cogs);
		TapOn("NEXT");
		Wait(4);
		Assert.Equal(0, Application.loadedLevel);
		NoErrors();
	}

	[Theory]
	[InlineData("BACK TO ZONES", 0, false)]
	[InlineData("GO TO SHIP", 0, true)]
	[InlineData("REPLAY", 7, false)]
	public void ALossOffersItsButtons(string button, int level, bool ship)
	{
		Play(7);
		GameState.instance.FirstRun(); // a returning player: the intro does not take the place of the ship
		// The loss comes from zapping a safety icon; each button then loads its level, only GO TO
		// SHIP shows GO TO ZONES, and no cogs are given.
		TapAt(Next(false).transform.position);
		Wait(3);
		TapOn(button);
		Wait(4);
		Assert.Equal(level, Application.loadedLevel);
		Assert.Equal(ship, Showing("GO TO ZONES"));
		Assert.Equal(0, GameState.instance.Cogs);
		NoErrors();
	}

	[Fact]
	public void PauseHoldsTheGameAndItsButtonsWork()
	{
		Play(1);
		Wait(2);
		Hazard h = Next(true);
		TapOn("Pause");
		Wait(1);
		// Position, hazard count and bar width are read once the pause has settled and compared
		// three seconds later; after RESUME the bar shrinks, so time runs only when not paused.
		Vector3 at = h.transform.position;
		int hazards = Object.FindObjectsOfType<Hazard>().Length;
		float time = Fill("ProgressBarFill");
		Wait(3);
		Assert.Equal(at, h.transform.position);
		Assert.Equal(hazards, Object.FindObjectsOfType<Hazard>().Length);
		Assert.Equal(time, Fill("ProgressBarFill"));
		TapOn("SOUND\nON");
		Wait(0.2f);
		Assert.False(Sound.instance.SoundEnabled);
		Assert.True(Find<HazardZapper>().audio.mute && Find<HazardZapper>().ambient.mute);
		TapOn("RESUME");
		Wait(1);
		Assert.True(Fill("ProgressBarFill") < time);

		HazardZapper game = Find<HazardZapper>();
		TapOn("Pause");
		Wait(1);
		TapOn("RESTART");
		Wait(4);
		Assert.Equal(1, Application.loadedLevel);
		// Unity's bool conversion is false here because RESTART's reload destroyed the old
		// HazardZapper.
		Assert.False(game);
		TapOn("Pause");
		Wait(1);
		TapOn("EXIT");
		Wait(4);
		Assert.Equal(0, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void HowToPlayShowsOnAFirstPlayPausedAndAfterwardsOnlyOnHelp()
	{
		// On a fresh save the how-to-play shows and no Distraction spawns behind it; closing it
		// marks tutorial 7 done, and distractions start.
		Start(2);
		Wait(4);
		Assert.True(Showing("how to play") && Showing("Tap the arrow buttons to keep Klang's eyes on the crossing."));
		Assert.Null(Find<Distraction>());
		TapOn("how to play");
		Wait(1);
		Assert.False(Showing("how to play"));
		Assert.True(GameState.instance.Tutorials[7]);
		Wait(2);
		Assert.NotNull(Find<Distraction>());

		Start(2);
		Wait(1);
		// A second start skips the panel, and Help brings it back.
		Assert.False(Showing("how to play"));
		TapOn("Help");
		Wait(1);
		Assert.True(Showing("how to play"));
		NoErrors();
	}

	// Job 24, the mini-games' parts: hazard glow and flip, bursts, clouds, gusts, stars, the cloak
	// cursor and beam, the ship camera, and the bots.
	[Fact]
	public void ScenePartsMoveWithTheGame()
	{
		Play(1);
		Hazard icon = Next(false), hazard = Next(true);
		// The hazard's glow is redder than green and the safety icon's is greener than red.
		Assert.True(hazard.glow.color.r > hazard.glow.color.g && icon.glow.color.g > icon.glow.color.r);
		Vector2 clouds = Find<AnimateUVs>().renderer.material.GetTextureOffset("_MainTex");
		Assert.Equal("Background", Find<AnimateUVs>().renderer.sortingLayerName);
		TapAt(hazard.transform.position);
		Wait(0.1f);
		Assert.True(Quaternion.Angle(Quaternion.identity, hazard.sprite.transform.rotation) > 1);
		ParticleSystem burst = Find<ParticleSystem>();
		Assert.Equal("Over", burst.renderer.sortingLayerName);
		Wait(1);
		// The burst is destroyed within a second, and the cloud texture offset has moved.
		Assert.False(burst);
		Assert.NotEqual(clouds, Find<AnimateUVs>().renderer.material.GetTextureOffset("_MainTex"));

		Play(2);
		Wait(1);
		Gust gust = Find<Gust>();
		Vector3 at = gust.transform.position;
		Wait(0.5f);
		Assert.NotEqual(at, gust.transform.position);
		Mesh trail = gust.GetComponent<MeshFilter>().sharedMesh;
		Assert.NotEmpty(trail.vertices);
		Wait(4);
		// After four seconds both the gust and its trail mesh are destroyed.
		Assert.False(gust);
		Assert.False(trail);

		Play(3);
		Quaternion stars = Find<Rotate>().transform.rotation;
		Input("move", "1300", "500");
		Wait(0.2f);
		Assert.NotEqual(stars, Find<Rotate>().transform.rotation);
		Transform cursor = Find<AttachToMouse>().transform;
		// The flipped y and a depth of 1 turn the moved-to point into world space, so the cursor
		// must sit within 0.01 of it.
		Vector3 under = Camera.main.ScreenToWorldPoint(new Vector3(1300, Scenes.ScreenHeight - 500, 1));
		Assert.True(Vector2.Distance(cursor.position, under) < 0.01f);
		Assert.Equal(cursor.position.x, Find<AttachObjects>().transforms[0].position.x);
		Assert.Equal(80, Find<CameraFOV>().camera.fieldOfView, 1);

		Play(13);
		// The bot's left foot moves within 0.2 seconds.
		Transform foot = Find<Bot>().footLeft;
		Vector3 step = foot.localPosition;
		Wait(0.2f);
		Assert.NotEqual(step, foot.localPosition);
		NoErrors();
	}
}
