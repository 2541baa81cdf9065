/*
 * Builds the three explore levels. ExploreZone lays out a 16 x 12 tile grid from MapTile and gives
 * it a four-waypoint traffic path and a car spawner. It then adds the player with its path finder,
 * a plain crosswalk and a light crossing, three cogs and the camera object. The camera object
 * carries the explore controller, the crossing mini-game, tutorials and screens. The smaller
 * builders each return one configured object, and ExploreZone wires them together. Only the zone
 * number varies the result: the starting cars, the mini-game levels of the objectives and night
 * lighting.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The explore map, 16 x 12 tiles in map space (the map sits at the origin): rows z 1-3 and 6-8 are
	// pavement, z 4-5 the road (a crosswalk at x 3, a light crossing at x 9), x 12-13 a side road north
	// from the junction, the rest buildings; a bin blocks (6, 1) and (6, 2).
	public const int MapWidth = 16, MapHeight = 12;
	/// <summary>
	/// The centre of pavement tile (4, 1). The camera is aimed from here at the start.
	/// </summary>
	public static readonly Vector3 PlayerStart = new Vector3(4.5f, 0, 1.5f);
	/// <summary>
	/// Each point is a tile centre on pavement: objectives at (6, 7), (1, 7) and (14, 2), cogs at
	/// (1, 2), (10, 7) and (11, 1).
	/// </summary>
	public static readonly Vector3[] Objectives = { new Vector3(6.5f, 0, 7.5f), new Vector3(1.5f, 0, 7.5f), new Vector3(14.5f, 0, 2.5f) };
	public static readonly Vector3[] CogSpots = { new Vector3(1.5f, 0, 2.5f), new Vector3(10.5f, 0, 7.5f), new Vector3(11.5f, 0, 1.5f) };
	/// <summary>
	/// The x centres of road tiles 3 and 9, which MapTile draws with crossing art.
	/// </summary>
	public const float CrosswalkX = 3.5f, LightCrossingX = 9.5f;

	/// <summary>
	/// Road is rows 4-5 plus x 12-13 from row 6 up. It is checked first, so (12, 7) is road, not
	/// pavement: walkable, not safe, art 1. Pavement leaves out (6, 1) and (6, 2), so those become
	/// building tiles: height 0.5, not walkable, art 3. Art is 0 pavement, 1 road, 2 road at x 3 or
	/// 9, 3 building.
	/// </summary>
	public static IsoMap.Tile MapTile(int x, int z)
	{
		bool road = z == 4 || z == 5 || ((x == 12 || x == 13) && z >= 6);
		bool pavement = (z >= 1 && z <= 3 && !(x == 6 && z < 3)) || (z >= 6 && z <= 8);
		IsoMap.Tile tile = new IsoMap.Tile(x, z, road || pavement ? 0 : 0.5f, null);
		tile.walkable = road || pavement;
		tile.safe = !road;
		tile.tile = new[] { road ? (x == 3 || x == 9 ? 2 : 1) : pavement ? 0 : 3, 0 };
		return tile;
	}

	/// <summary>
	/// The ints are positions in the waypoint list this point links to, as the list built in
	/// ExploreZone uses them.
	/// </summary>
	static TrafficPath.Waypoint Waypoint(float x, float z, params int[] links)
	{
		TrafficPath.Waypoint point = new TrafficPath.Waypoint(new Vector3(x, 0, z)) { offset = 0.5f };
		point.links.AddRange(links);
		return point;
	}

	/// <summary>
	/// Adds an IsoSprite with the given hover to a new sprite object, then adds T to the same
	/// object and returns it.
	/// </summary>
	static T IsoObject<T>(string name, Transform parent, Vector3 position, float hover) where T : Component
	{
		SpriteRenderer renderer = SpriteObject(name, parent, position);
		renderer.gameObject.AddComponent<IsoSprite>().hover = hover;
		return renderer.gameObject.AddComponent<T>();
	}

	/// <summary>
	/// One notification prefab serves every cog and also the controller's penalty notification.
	/// </summary>
	static CogNotification Notification()
	{
		CogNotification note = IsoObject<CogNotification>("CogNotification", null, Vector3.zero, 1f);
		Make("Text", note.transform).AddComponent<TextMesh>();
		Engine.Prefab(note.gameObject);
		return note;
	}

	/// <summary>
	/// Two box colliders: a solid body 0.8 wide and 1.6 long, and a trigger centred one unit ahead
	/// along z.
	/// </summary>
	static Car CarPrefab()
	{
		GameObject go = Make("Car");
		Car car = go.AddComponent<Car>();
		car.colors = new[] { Color.red, Color.blue, Color.green };
		car.horn = Clip("Horn");
		go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.6f, 1.6f);
		BoxCollider fov = go.AddComponent<BoxCollider>();
		fov.isTrigger = true;
		fov.center = new Vector3(0, 0, 1);
		Audio(go);
		SpriteObject("CarBody", go.transform);
		Engine.Prefab(go);
		return car;
	}

	/// <summary>
	/// The trigger box is 1 wide and 4 long along z. Centred at z 5, it spans z 3 to 7, the two
	/// road rows plus a unit of pavement each side. Its from and to points lie 1.7 either way along
	/// z. A plain crosswalk returns after these. A light crossing also gets two lights on
	/// diagonally opposite corners, at x ±0.8 and z ±1.8.
	/// </summary>
	static void LightCrossing(Transform parent, float x, float z, bool lights)
	{
		GameObject go = Make(lights ? "TrafficLightCrossing" : "CrossWalk", parent, new Vector3(x, 0, z));
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(1, 1, 4);
		if (!lights)
		{
			CrossWalk walk = go.AddComponent<CrossWalk>();
			walk.size = box.size;
			walk.from = new Vector3(0, 0, -1.7f);
			walk.to = new Vector3(0, 0, 1.7f);
			return;
		}
		TrafficLightCrossing crossing = go.AddComponent<TrafficLightCrossing>();
		crossing.from = new Vector3(0, 0, -1.7f);
		crossing.to = new Vector3(0, 0, 1.7f);
		crossing.trafficLights = new TrafficLight[2];
		for (int i = 0; i < 2; i++)
		{
			TrafficLight light = SpriteObject("TrafficLight" + i, go.transform, new Vector3(i == 0 ? -0.8f : 0.8f, 0, i == 0 ? -1.8f : 1.8f)).gameObject.AddComponent<TrafficLight>();
			light.sprites = new[] { SpriteArt("LightRed"), SpriteArt("LightAmber"), SpriteArt("LightGreen") };
			crossing.trafficLights[i] = light;
		}
	}

	// Levels 10-12: explore zone 0-2 (zone 2 at night).
	static void ExploreZone(int zone)
	{
		Common();
		Material tiles = new Material(Shader.Find("IsoMap")) { name = "isoMap", mainTexture = Art("IsoMapTiles", 512, 512) };
		// Registered under "isoMap" so that Resources.Load can find the material by that path.
		Resources.Register("isoMap", tiles);

		GameObject mapObject = Make("IsoMap");
		IsoMap map = mapObject.AddComponent<IsoMap>();
		map.width = MapWidth;
		map.height = MapHeight;
		// Row-major: tile (x, z) sits at x + z * 16, so (6, 2) is entry 38.
		IsoMap.Tile[] mapTiles = new IsoMap.Tile[MapWidth * MapHeight];
		for (int z = 0; z < MapHeight; z++)
			for (int x = 0; x < MapWidth; x++)
				mapTiles[x + z * MapWidth] = MapTile(x, z);
		Set(map, "tiles", mapTiles);
		// The road's centre line, a side road north from the junction; the three open ends lie three
		// past the map's edges, so that lanes, drawn two short of their ends, end off the map.
		map.traffic = new TrafficPath { waypoints = new List<TrafficPath.Waypoint> { Waypoint(-3, 5, 1), Waypoint(13, 5, 2, 3), Waypoint(MapWidth + 3, 5), Waypoint(13, MapHeight + 3) } };
		SpawnCars spawn = mapObject.AddComponent<SpawnCars>();
		spawn.car = CarPrefab();
		// Two cars at the start in zone 0, up to four in zone 2.
		spawn.initial = 2 + zone;
		spawn.frequency = 3;

		GameObject playerObject = Make("Player", mapObject.transform, PlayerStart);
		Player player = playerObject.AddComponent<Player>();
		player.map = map;
		BoxCollider body = playerObject.AddComponent<BoxCollider>();
		// A body 0.4 wide and 1 high, centred half a unit up so its base rests at y 0.
		body.center = new Vector3(0, 0.5f, 0);
		body.size = new Vector3(0.4f, 1, 0.4f);
		player.moveAnimations = playerObject.AddComponent<Animation>();
		player.moveAnimations.clips = new[] { "Move", "Turn" };
		player.torso = Make("Torso", playerObject.transform, new Vector3(0, 0.6f, 0)).transform;
		player.legs = Make("Legs", playerObject.transform, new Vector3(0, 0.2f, 0)).transform;
		SpriteObject("KlangSprite", player.torso);
		playerObject.AddComponent<PathFinder>().map = map;
		Audio(playerObject);
		player.start = Clip("WalkStart");
		player.stop = Clip("WalkStop");
		player.bleeps = new[] { Clip("Bleep0"), Clip("Bleep1") };

		LightCrossing(mapObject.transform, CrosswalkX, 5, false);
		LightCrossing(mapObject.transform, LightCrossingX, 5, true);

		CogNotification notification = Notification();
		for (int i = 0; i < CogSpots.Length; i++)
		{
			Cogs cogs = IsoObject<Cogs>("Cog" + i, mapObject.transform, CogSpots[i], 0.5f);
			cogs.value = 5 * (i + 1);
			cogs.notification = notification;
			Audio(cogs.gameObject).clip = Clip("CogCollect");
			cogs.GetComponent<SphereCollider>().radius = 0.4f;
		}

		GameObject go = MainCamera(Vector3.zero, true);
		go.transform.rotation = Quaternion.Euler(30, 45, 0);
		// Set after the rotation so that forward is already the view direction. Forty units back
		// along it keeps PlayerStart at the view's centre.
		go.transform.position = PlayerStart - go.transform.forward * 40;
		// Half the view height for an orthographic camera, so five units of map show top to
		// bottom.
		go.GetComponent<Camera>().orthographicSize = 2.5f;
		Explore explore = go.AddComponent<Explore>();
		Chassis(explore, "ExploreSkin", false);
		explore.handheldSkin = Skin("ExploreHandheldSkin");
		explore.indicator = Art("Indicator", 128, 128);
		explore.indicatorShadow = Art("IndicatorShadow", 128, 128);
		explore.player = player;
		explore.objectives = new Collectable[3];
		for (int i = 0; i < 3; i++)
			explore.objectives[i] = IsoObject<Collectable>("Objective" + i, mapObject.transform, Objectives[i], 0.75f);
		// The objectives' levels: 1-3 in zone 0, 4-6 in zone 1, 7-9 in zone 2. These are the
		// mini-game levels.
		explore.scenes = new[] { 1 + 3 * zone, 2 + 3 * zone, 3 + 3 * zone };
		explore.flag = IsoObject<Collectable>("Flag", null, Vector3.zero, 0.75f);
		Engine.Prefab(explore.flag.gameObject);
		explore.complete = Clip("Complete");
		explore.crossingSound = Clip("Crossing");
		explore.dangerSounds = new[] { Clip("Danger0"), Clip("Danger1") };
		explore.penaltyNotification = notification;

		CrossingGame game = go.AddComponent<CrossingGame>();
		game.skin = Skin("CrossingSkin");
		game.overlay = Art("CrossingOverlay");
		game.buttonSound = Clip("Button");
		game.failSound = Clip("CrossingFail");
		game.successSound = Clip("CrossingSuccess");
		Tutorial(go, 4, "TAP THE MAP TO WALK. FIND THE SHIP PART!", "STAY ON THE PAVEMENT AND CROSS AT CROSSINGS.");
		// The crossing tutorial starts disabled; only the map tutorial is enabled when the level
		// loads.
		Tutorial(go, 5, "AT A CROSSING: STOP, LOOK, LISTEN AND THINK!", "TAP THE BUTTONS IN THE RIGHT ORDER.").enabled = false;
		go.AddComponent<Panner>();
		go.AddComponent<FollowObject>().target = playerObject;
		Pause(go, 0, false);
		Loading(go);
		go.AddComponent<BlurEffect>();

		GameObject sun = Make("MainLight", null, new Vector3(0, 10, 0));
		sun.AddComponent<Light>();
		// Night is set by field name and is true only for zone 2.
		Set(sun.AddComponent<MainLight>(), "night", zone == 2);
		for (int i = 0; i < 4; i++)
		{
			// Posts at x 2, 6, 10 and 14 alternate sides of the road, at z 3.9 and 6.1, just
			// outside the road rows 4-5.
			GameObject post = Make("StreetLight" + i, mapObject.transform, new Vector3(2 + 4 * i, 0, i % 2 == 0 ? 3.9f : 6.1f));
			post.AddComponent<StreetLight>();
			Transform light = Make("light", post.transform, new Vector3(0, 1.5f, 0)).transform;
			light.gameObject.AddComponent<Light>();
			SpriteObject("halo", light);
		}
		// The bin on tiles (6, 1) and (6, 2): a box with its sprite from the street furniture atlas.
		GameObject bin = Make("Bin", mapObject.transform, new Vector3(7, 0, 3));
		bin.transform.localScale = new Vector3(1, 1, 2);
		// The sprite takes a 64 x 128 rect of the street furniture atlas, with its pivot at the
		// rect's bottom centre.
		bin.AddComponent<IsoSpriteNew>().sprite = Sprite.Create(Art("StreetFurniture", 256, 256), new Rect(64, 128, 64, 128), new Vector2(0.5f, 0));
	}
}
