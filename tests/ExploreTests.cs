/*
 * Drives the explore level through the World test base. Each test starts scene 10 (12 for the
 * night and side-road cases), advances time with Wait, turns map points into screen taps through
 * the main camera, and asserts on Klang, the cars, the lights, the cogs and what the GUI drew.
 * TapMap feeds most taps at ground height, and StepOntoTheRoad checks the send-back after a step
 * onto the road. CarStartingAt replaces the spawner's traffic with one car in a chosen lane.
 * GameState statics outlive a scene, so the constructor resets them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 10-16 and the explore side of 24: walking, danger, cogs, crossings, traffic and objectives.
public class ExploreTests : World
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this puts the static level and zone back to 0
	/// before each one; the objective test shows levelIndex changes where Klang starts.
	/// </summary>
	public ExploreTests()
	{
		GameState.levelIndex = 0;
		GameState.zone = 0;
	}

	/// <summary>
	/// Looked up on every read, so it follows whichever scene was started last.
	/// </summary>
	static Player Klang
	{
		get { return Find<Player>(); }
	}

	// Starts a zone and lets the pan and the first tutorial run out.
	void Play(int level)
	{
		Start(level);
		Wait(10);
	}

	/// <summary>
	/// WorldToScreenPoint measures y up from the bottom. Flipping it against Scenes.ScreenHeight
	/// gives the top-down y that Tap and the centre checks at (1024, 768) use.
	/// </summary>
	static Vector2 OnScreen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector2(p.x, Scenes.ScreenHeight - p.y);
	}

	/// <summary>
	/// Taps the ground (y = 0) at map point x, z; e.g. TapMap(7.5f, 1.5f) aims at the centre of
	/// tile (7, 1).
	/// </summary>
	static void TapMap(float x, float z)
	{
		Vector2 p = OnScreen(new Vector3(x, 0, z));
		Tap(p.x, p.y);
	}

	static int Cogs
	{
		get { return GameState.instance.Cogs; }
	}

	/// <summary>
	/// An empty array means no cog notification is on screen.
	/// </summary>
	static string[] Notes()
	{
		return Object.FindObjectsOfType<CogNotification>().Select(n => n.GetComponentInChildren<TextMesh>().text).ToArray();
	}

	[Fact]
	public void CameraPansFromTheObjectiveToKlangThenATapWalksHimAroundTheBin()
	{
		// Start rather than Play, so the opening pan can be watched. One second in, the camera is
		// centred within 5 px on the first objective with following off; by ten seconds it follows
		// Klang.
		Start(10);
		Wait(1);
		Assert.True((OnScreen(Scenes.Objectives[0]) - new Vector2(1024, 768)).magnitude < 5);
		Assert.False(Find<FollowObject>().enabled);
		Wait(9);
		Assert.True(Find<FollowObject>().enabled);
		Assert.True((OnScreen(Klang.transform.position) - new Vector2(1024, 768)).magnitude < 5);

		// Position is sampled every 0.1 s for 8 s. Every sampled tile must be walkable and z must
		// pass 3 at some point, proving a detour. He must end within 0.15 of the tap.
		TapMap(7.5f, 1.5f);
		float furthest = 0;
		for (int i = 0; i < 80; i++)
		{
			Wait(0.1f);
			Vector3 p = Klang.transform.localPosition;
			furthest = Mathf.Max(furthest, p.z);
			Assert.True(Find<IsoMap>().GetTile((int)p.x, (int)p.z).walkable, "on a blocked tile at " + p);
		}
		Assert.True(furthest > 3, "did not go round the bin");
		Assert.True((Klang.transform.localPosition - new Vector3(7.5f, 0, 1.5f)).magnitude < 0.15f, "stopped at " + Klang.transform.localPosition);
		NoErrors();
	}

	// Walks Klang onto the road from where he stands; he must be sent back to a safe tile.
	static void StepOntoTheRoad(float x)
	{
		// Three seconds must cover both the warning and the send-back that brings z under 4.
		TapMap(x, 4.6f);
		Wait(3);
		Assert.True(Klang.transform.localPosition.z < 4, "not sent back: " + Klang.transform.localPosition);
	}

	[Fact]
	public void SteppingOntoTheRoadWarnsAndSendsKlangBackForTwoThenFourCogsUntilThereAreNone()
	{
		// Six cogs make the penalties visible: the open road takes 2 (6 → 4) and the crosswalk
		// takes 4 (4 → 0). At the light crossing nothing is left, so no note appears. Completing
		// tutorial 5 first keeps the crosswalk lesson from opening.
		Play(10);
		GameState.instance.AwardCogs(6);
		GameState.instance.CompleteTutorial(5);
		StepOntoTheRoad(5.5f);
		Assert.True(Showing("DANGER DETECTED!") && Showing("LET'S FIND SOMEWHERE A BIT SAFER TO CROSS"));
		Assert.Equal(4, Cogs);
		Assert.Equal(new[] { "-2" }, Notes());
		Wait(3);
		Assert.False(Showing("DANGER DETECTED!"));

		// Reaching the crosswalk sets Klang.crossWalk, which changes the next step's message and
		// cost.
		TapMap(Scenes.CrosswalkX, 3.5f);
		Wait(4);
		Assert.NotNull(Klang.crossWalk);
		StepOntoTheRoad(Scenes.CrosswalkX);
		Assert.True(Showing("HOLD ON!") && Showing("MAKE SURE IT'S SAFE TO CROSS FIRST"));
		Assert.Equal(0, Cogs);
		Assert.Equal(new[] { "-4" }, Notes());
		Wait(4);

		// At the light crossing Klang.crossing is set instead, giving the traffic-light warning.
		TapMap(Scenes.LightCrossingX, 3.5f);
		Wait(6);
		Assert.NotNull(Klang.crossing);
		StepOntoTheRoad(Scenes.LightCrossingX);
		Assert.True(Showing("CAREFUL!") && Showing("WAIT FOR THE TRAFFIC LIGHT TO TURN GREEN"));
		Assert.Equal(0, Cogs);
		Assert.Empty(Notes());
		NoErrors();
	}

	[Fact]
	public void WalkingIntoACogAwardsAndSavesItsValueAndTheCogHoversThenFades()
	{
		Play(10);
		// Height is sampled until Collected turns true. It must both move (a range over 0.05) and
		// stay within 0.076 of 0.5.
		IsoSprite cog = Object.FindObjectsOfType<IsoSprite>().First(s => s.name == "Cog0");
		List<float> heights = new List<float>();
		TapMap(1.5f, 2.5f);
		while (!cog.GetComponent<Collectable>().Collected)
		{
			heights.Add(cog.transform.position.y);
			Wait(0.1f);
		}
		Assert.True(heights.Max() - heights.Min() > 0.05f && heights.All(h => Mathf.Abs(h - 0.5f) <= 0.076f));
		Wait(0.25f);
		Assert.Equal(new[] { "+5" }, Notes());
		// A quarter second after collection the cog has risen and is fading. A destroyed Unity
		// object converts to false, which the check after 1.5 s relies on.
		Assert.True(cog.alpha < 1 && cog.transform.position.y > 0.5f && cog.renderer.material.color.a < 1);
		Wait(1.5f);
		Assert.Equal(5, Cogs);
		Assert.False(cog);
		// Restarting the zone still shows 5, so the award was saved.
		Start(10);
		Assert.Equal(5, Cogs);
		NoErrors();
	}

	[Fact]
	public void AtTheCrosswalkStopLookListenThinkInOrderTakesKlangAcrossAndAWrongTapDealsAgain()
	{
		Play(10);
		TapMap(Scenes.CrosswalkX, 3.5f);
		Wait(4);
		Assert.True(Showing("AT A CROSSING: STOP, LOOK, LISTEN AND THINK!"));
		// Clicks through up to three "TAP TO CONTINUE" pages, stopping once the prompt is gone.
		for (int i = 0; i < 3 && Showing("TAP TO CONTINUE..."); i++)
		{
			TapOn("TapToContinue");
			Wait(1.5f);
		}
		Assert.True(GameState.instance.Tutorials[5]);
		Assert.True(Showing("STOP") && Showing("LOOK") && Showing("LISTEN") && Showing("THINK"));
		// LOOK first is out of order, so a Cross is drawn at once. Within two seconds it is
		// cleared with no Tick left, and the steps are dealt again.
		TapOn("LOOK");
		Wait(0.1f);
		Assert.Contains(GUI.Drawn, r => r.style == "Cross");
		Wait(2);
		Assert.DoesNotContain(GUI.Drawn, r => r.style == "Cross" || r.style == "Tick");
		// The right order gives four Ticks, and Klang is then walked past z 6.5 with no warning.
		foreach (string step in new[] { "STOP", "LOOK", "LISTEN", "THINK" })
		{
			TapOn(step);
			Wait(0.1f);
		}
		Assert.Equal(4, GUI.Drawn.Count(r => r.style == "Tick"));
		Wait(6);
		Assert.True(Klang.transform.localPosition.z > 6.5f, "not across: " + Klang.transform.localPosition);
		Assert.False(Showing("HOLD ON!") || Showing("DANGER DETECTED!"));
		NoErrors();
	}

	/// <summary>
	/// A one-element array means every light shows the same sprite.
	/// </summary>
	static string[] LightSprites()
	{
		return Find<TrafficLightCrossing>().trafficLights.Select(l => l.GetComponent<SpriteRenderer>().sprite.name).Distinct().ToArray();
	}

	// A new car from the path's west end, by default with the road otherwise cleared.
	// A car is on the road or off the map, never on a safe tile.
	static bool OnTheRoad(Vector3 p)
	{
		// The bounds tests come first, so MapTile is only read for x inside the map and z below
		// MapHeight.
		return p.x < 0 || p.x >= Scenes.MapWidth || p.z >= Scenes.MapHeight || !Scenes.MapTile((int)p.x, (int)p.z).safe;
	}

	static Car CarFromTheWest(bool alone = true)
	{
		return CarStartingAt(p => p.x < 0, alone);
	}

	// A new car whose lane starts where start says; the spawner makes no more.
	static Car CarStartingAt(System.Func<Vector3, bool> start, bool alone = true)
	{
		// Each try builds a car from the spawner's prefab and lets InitLocation place it. A car
		// whose position fails start is destroyed and another is tried, so the loop ends only when
		// a start matches.
		SpawnCars spawn = Find<SpawnCars>();
		spawn.initial = 0;
		foreach (Car other in Object.FindObjectsOfType<Car>())
			if (alone)
				Object.Destroy(other.gameObject);
		// Gone before the new car's first look.
		Engine.Frame(Program.Step);
		while (true)
		{
			Car car = (Car)Object.Instantiate(spawn.car);
			car.map = Find<IsoMap>();
			car.InitLocation(false);
			if (start(car.transform.position))
				return car;
			Object.Destroy(car.gameObject);
		}
	}

	[Fact]
	public void TheLightButtonCyclesTheLightsKlangCrossesOnGreenAndACarWaits()
	{
		Play(10);
		TapMap(Scenes.LightCrossingX, 3.5f);
		// Klang is now at the light crossing with red lights and the wait button drawn; the car is
		// added so it arrives while he crosses.
		Wait(6);
		Assert.Equal(new[] { "LightRed" }, LightSprites());
		Assert.Contains(GUI.Drawn, r => r.style == "TrafficLightWait");
		Car car = CarFromTheWest();
		Wait(2);
		TapOn("TrafficLightWait");
		// The button turns the lights amber within 1.2 s, drawn as TrafficLightWait1, and green
		// two seconds later, when Safe holds.
		Wait(1.2f);
		Assert.Equal(new[] { "LightAmber" }, LightSprites());
		Assert.Contains(GUI.Drawn, r => r.style == "TrafficLightWait1");
		Wait(2);
		Assert.Equal(new[] { "LightGreen" }, LightSprites());
		Assert.True(Find<TrafficLightCrossing>().Safe);
		// The car comes up to the light as Klang crosses and slows to wait short of it while he is on the road.
		float slowest = float.MaxValue;
		// For five seconds, while Klang is on the road (4 < z < 6), the car must stay short of x
		// 8.5. Its lowest speed beyond x 5 is kept, and it must fall under 1.
		for (int i = 0; i < 50; i++)
		{
			Wait(0.1f);
			float z = Klang.transform.localPosition.z, x = car.transform.position.x;
			if (z > 4 && z < 6 && x > 5)
				slowest = Mathf.Min(slowest, car.Velocity);
			Assert.False(z > 4 && z < 6 && x > 8.5f, "car at " + car.transform.position + " as Klang crosses");
		}
		Assert.True(slowest < 1, "car not waiting at the light: " + slowest);
		// By now the lights are amber and Klang is across; a second later they are red, and three
		// seconds on the car is past x 10.
		Assert.Equal(new[] { "LightAmber" }, LightSprites());
		Assert.True(Klang.transform.localPosition.z > 6.5f, "not across: " + Klang.transform.localPosition);
		Wait(1);
		Assert.Equal(new[] { "LightRed" }, LightSprites());
		Wait(3);
		Assert.True(car.transform.position.x > 10, "car still at " + car.transform.position);
		Assert.False(Showing("CAREFUL!") || Showing("DANGER DETECTED!"));
		NoErrors();
	}

	[Fact]
	public void CarsDriveThePathTurnAtTheJunctionAndAreReplacedWhenTheyLeaveAtAnEnd()
	{
		// Start without Play, so the spawner's two starting cars are counted at once.
		Start(10);
		Wait(0.1f);
		Assert.Equal(2, Object.FindObjectsOfType<Car>().Length);
		Dictionary<Car, Vector3> last = new Dictionary<Car, Vector3>();
		List<Vector3> gone = new List<Vector3>();
		bool turned = false;
		// Sixty seconds in 0.1 s steps: at most two cars, each always on the road. A vanished car
		// must have left off an end (x < 0, x > 15 or z > 11). At least three replacements and one
		// car heading north past z 7 are required.
		for (int i = 0; i < 600; i++)
		{
			Wait(0.1f);
			Car[] cars = Object.FindObjectsOfType<Car>();
			Assert.True(cars.Length <= 2);
			// A destroyed car compares false, so its last seen position moves from last to gone.
			foreach (Car car in last.Keys.Where(c => !c).ToArray())
			{
				gone.Add(last[car]);
				last.Remove(car);
			}
			foreach (Car car in cars)
			{
				Vector3 p = car.transform.position;
				Assert.True(OnTheRoad(p), "off the road at " + p);
				turned |= p.z > 7 && car.transform.forward.z > 0.9f;
				last[car] = p;
			}
		}
		Assert.True(turned, "no car took the side road");
		Assert.True(gone.Count >= 3 && gone.All(p => p.x < 0 || p.x > 15 || p.z > 11), string.Join(" ", gone));
		Assert.Equal(2, Object.FindObjectsOfType<Car>().Length);
		NoErrors();
	}

	[Fact]
	public void CarsFromTheSideRoadTurnEitherWayAndEndOffTheMap()
	{
		// Each try spawns a car entering from the north and follows it until it is destroyed. east
		// records which side it left by, so two entries mean both turns were seen.
		Start(12);
		Wait(0.1f);
		HashSet<bool> east = new HashSet<bool>();
		for (int i = 0; i < 8 && east.Count < 2; i++)
		{
			Car car = CarStartingAt(p => p.z > Scenes.MapHeight);
			Vector3 last = car.transform.position;
			while (car)
			{
				last = car.transform.position;
				Assert.True(OnTheRoad(last), "off the road at " + last);
				Wait(0.1f);
			}
			Assert.True(last.x < 0 || last.x >= Scenes.MapWidth, "ended at " + last);
			east.Add(last.x > 0);
		}
		Assert.Equal(2, east.Count);
		NoErrors();
	}

	[Fact]
	public void CarsStopAtAnOccupiedCrosswalkTheCarBehindGivesWayAndBothGoOnWhenKlangLeaves()
	{
		// The first car is spawned alone, and the second two seconds later, keeping the first.
		Play(10);
		GameState.instance.CompleteTutorial(5);
		TapMap(Scenes.CrosswalkX, 3.5f);
		Wait(4);
		Car first = CarFromTheWest();
		Wait(2);
		Car second = CarFromTheWest(false);
		Wait(8);
		// After eight seconds both have stopped: the first short of x 3, the second over a unit
		// behind it. Walking Klang off to (5.5, 2.5) must let both move on.
		Assert.True(first.Velocity < 0.1f && first.transform.position.x < 3, "first car at " + first.transform.position);
		Assert.True(second.Velocity < 0.1f && second.transform.position.x < first.transform.position.x - 1, "second car at " + second.transform.position);
		TapMap(5.5f, 2.5f);
		Wait(5);
		Assert.True(first.transform.position.x > 5 && second.transform.position.x > 4, "cars at " + first.transform.position + " " + second.transform.position);
		NoErrors();
	}

	[Fact]
	public void ACarGivingWayToTheCarAheadGoesOnOnceThatCarIsGone()
	{
		Start(10);
		Wait(0.1f);
		Car first = CarFromTheWest();
		Wait(0.5f);
		Car second = CarFromTheWest(false);
		Wait(0.5f);
		// Half a second after spawning, the second car must already be held back by the first.
		Assert.True(second.Velocity < 0.1f, "not giving way: " + second.Velocity);
		Vector3 held = second.transform.position;
		// As at the end of its path: destroyed, with no trigger exit.
		Object.Destroy(first.gameObject);
		// Physics.UpdateTriggers sends OnTriggerExit only while both colliders still exist, so the
		// second car gets no exit. It must still move on within three seconds.
		Wait(3);
		Assert.True(second.transform.position.x > held.x + 1, "second car still at " + second.transform.position);
		NoErrors();
	}

	// Sends Klang to a point (as the crossings do, danger ignored) and waits for the level it loads.
	static void WalkToAndAwaitLevel(Vector3 point, int level)
	{
		Klang.MoveTo(point);
		// The audio source is taken while Explore still exists. The loop then polls for up to ten
		// seconds while level 10 stays loaded, and exactly one Complete clip must have played.
		AudioSource sound = Find<Explore>().audio;
		for (int i = 0; i < 100 && Application.loadedLevel == 10; i++)
			Wait(0.1f);
		Assert.Equal(level, Application.loadedLevel);
		Assert.Single(sound.PlayedOneShots, c => c.name == "Complete");
	}

	[Fact]
	public void ReachingTheObjectiveLoadsItsMiniGameAndAPartAlreadyHadIsAFlagFromThePreviousObjective()
	{
		Play(10);
		Assert.True(Showing("THIS WAY!"));
		Assert.False(Find<Collectable>().name.StartsWith("Flag"));
		WalkToAndAwaitLevel(Scenes.Objectives[0], 1);

		// With part 1 collected and levelIndex 1, Klang restarts on objective 0. The only non-cog
		// collectable is a Flag at objective 1's x, and reaching it loads level 2.
		GameState.instance.CollectPart(1);
		GameState.levelIndex = 1;
		Start(10);
		Wait(0.1f);
		Vector3 p = Klang.transform.position;
		Assert.Equal(new Vector2(Scenes.Objectives[0].x, Scenes.Objectives[0].z), new Vector2(p.x, p.z));
		Collectable[] left = Object.FindObjectsOfType<Collectable>().Where(c => !c.GetComponent<Cogs>()).ToArray();
		Assert.Equal(new[] { "Flag(Clone)" }, left.Select(c => c.name));
		Assert.Equal(Scenes.Objectives[1].x, left[0].transform.position.x);
		Wait(10);
		WalkToAndAwaitLevel(Scenes.Objectives[1], 2);
		NoErrors();
	}

	static bool[] StreetLightsShown()
	{
		// Keeps distinct values over on, light and halo of every street light, so { false } means
		// every part of every light is off.
		return Object.FindObjectsOfType<StreetLight>().SelectMany(s => new[] { s.on, s.transform.FindChild("light").GetComponent<Light>().enabled, s.transform.FindChild("light").FindChild("halo").GetComponent<SpriteRenderer>().enabled }).Distinct().ToArray();
	}

	[Fact]
	public void StreetLightsFollowDayAndNightAndTheMeshesComeFromTilesAndSprites()
	{
		Start(10);
		Wait(0.1f);
		// Day in level 10: the main light is at 0.5 and the street lights are off.
		Assert.Equal(0.5f, Find<MainLight>().GetComponent<Light>().intensity);
		Assert.Equal(new[] { false }, StreetLightsShown());
		IsoMap map = Find<IsoMap>();
		Mesh mesh = map.GetComponent<MeshFilter>().sharedMesh;
		// Four vertices and six indices per tile, in rows of MapWidth. Tile (x, z) starts at
		// vertex (x + z * MapWidth) * 4, so crossing is tile (3, 4) and kerb is tile (5, 1).
		Assert.Equal(Scenes.MapWidth * Scenes.MapHeight * 4, mesh.vertices.Length);
		Assert.Equal(Scenes.MapWidth * Scenes.MapHeight * 6, mesh.triangles.Length);
		int crossing = (3 + 4 * Scenes.MapWidth) * 4, kerb = (5 + 1 * Scenes.MapWidth) * 4;
		// Kerb vertices 0 and 2 are opposite corners (5, 1) and (6, 2) at height 0.25. The
		// crossing's UVs span 0.25..0.375 by 0.875..1, inset by 2/512.
		Assert.Equal(new Vector3(5, 0.25f, 1), mesh.vertices[kerb]);
		Assert.Equal(new Vector3(6, 0.25f, 2), mesh.vertices[kerb + 2]);
		Assert.Equal(new Vector2(0.25f + 2f / 512, 1 - 2f / 512), mesh.uv[crossing]);
		Assert.Equal(new Vector2(0.375f - 2f / 512, 0.875f + 2f / 512), mesh.uv[crossing + 2]);
		Assert.Equal(new Vector3(Scenes.MapWidth, 0, Scenes.MapHeight), map.GetComponent<MeshCollider>().sharedMesh.bounds.size);
		// A pavement tile by the buildings slopes from 0.25 at its back edge to 0 at its front.
		Assert.Equal(0.125f, map.GetHeightAt(2.5f, 1.5f), 4);
		IsoSpriteNew bin = Find<IsoSpriteNew>();
		Assert.Equal(new Vector3(-1, 1, -1), bin.GetComponent<MeshFilter>().sharedMesh.vertices[5]);
		Material binMaterial = bin.renderer.sharedMaterial;
		Assert.Equal(new[] { 0.25f, 0.5f, 0.5f, 1f }, new[] { "_Left", "_Right", "_Top", "_Bottom" }.Select(binMaterial.GetFloat));

		// Level 12 is night: nightTime is set, the intensity is 0.1 and every street light is on.
		Start(12);
		Wait(0.1f);
		Assert.True(MainLight.nightTime);
		Assert.Equal(0.1f, Find<MainLight>().GetComponent<Light>().intensity);
		Assert.Equal(new[] { true }, StreetLightsShown());
		NoErrors();
	}

	[Fact]
	public void PathsToBlockedTilesAreEmptyGoalsWithinEightStepsAreReachedAndFartherOnesEndOnTheWay()
	{
		Start(10);
		Wait(0.1f);
		PathFinder finder = Klang.GetComponent<PathFinder>();
		// Both blocked targets give empty paths. A goal fifteen tiles off ends early on a walkable
		// tile centre between x 5 and 9. A near goal is reached at its exact point, not a tile
		// centre.
		Assert.Empty(finder.FindPath(Scenes.PlayerStart, new Vector3(6.5f, 0, 2.5f)));
		Assert.Empty(finder.FindPath(Scenes.PlayerStart, new Vector3(4.5f, 0, 0.5f)));
		List<Vector3> far = finder.FindPath(new Vector3(0.5f, 0, 2.5f), new Vector3(15.5f, 0, 2.5f));
		Vector3 end = far[far.Count - 1];
		Assert.True(end.x > 5 && end.x < 9 && end.x % 1 == 0.5f && end.z % 1 == 0.5f && Find<IsoMap>().GetTile((int)end.x, (int)end.z).walkable, "ended at " + end);
		List<Vector3> near = finder.FindPath(new Vector3(0.5f, 0, 2.5f), new Vector3(7.3f, 0, 2.2f));
		Assert.Equal(new Vector3(7.3f, 0, 2.2f), near[near.Count - 1]);
	}

	[Fact]
	public void TapsNearBlockedEdgesAndCornersAreClippedAQuarterTileOff()
	{
		Play(10);
		// Taps 0.05 from blocked edges are pushed a quarter tile off: (5.95, 1.05) becomes (5.75,
		// 1.25) and (7.05, 3.05) becomes (7.25, 3.25). The tap at (7.5, 3.95) keeps its z.
		TapMap(5.95f, 1.05f);
		Wait(3);
		Vector3 target = Scenes.Get<Vector3>(Klang, "target");
		Assert.Equal(5.75f, target.x, 3);
		Assert.Equal(1.25f, target.z, 3);
		TapMap(7.05f, 3.05f);
		Wait(4);
		target = Scenes.Get<Vector3>(Klang, "target");
		Assert.Equal(7.25f, target.x, 3);
		Assert.Equal(3.25f, target.z, 3);
		TapMap(7.5f, 3.95f);
		Wait(2);
		Assert.Equal(3.95f, Scenes.Get<Vector3>(Klang, "target").z, 2);
		NoErrors();
	}

	[Fact]
	public void CarsStartOnlyAtOpenEndsAndNeverTurnBack()
	{
		Start(10);
		TrafficPath path = Find<IsoMap>().traffic;
		List<TrafficPath.Waypoint> points = path.waypoints;
		HashSet<int> starts = new HashSet<int>(), next = new HashSet<int>();
		// Sixty draws: starts fall only on waypoints 0, 2 and 3, and a car at 1 coming from 0 goes
		// on to 2 or 3. From 3 with no previous point, 1 follows; from 1 at 2 there is none.
		for (int i = 0; i < 60; i++)
		{
			starts.Add(points.IndexOf(path.GetStartingPoint()));
			next.Add(points.IndexOf(path.GetRandomConnectedWaypoint(points[0], points[1])));
		}
		Assert.Equal(new[] { 0, 2, 3 }, starts.OrderBy(i => i));
		Assert.Equal(new[] { 2, 3 }, next.OrderBy(i => i));
		Assert.Equal(new[] { 1 }, new[] { points.IndexOf(path.GetRandomConnectedWaypoint(null, points[3])) });
		Assert.Null(path.GetRandomConnectedWaypoint(points[1], points[2]));
	}
}
