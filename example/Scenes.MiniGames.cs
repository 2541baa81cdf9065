/*
 * Builds the mini-game levels and the liftoff level. MiniGame picks one of three builders by part,
 * and Liftoff builds level 13. Each builder places its props, then a main camera whose game
 * controller gets the props, sounds and settings. Last, Screens hangs the shared how-to-play, game
 * over, pause, loading and blur components on that camera. The small helpers at the end make
 * looping ambient sources, self-removing bursts and collider quads that several builders reuse.
 */
using UnityEngine;

public static partial class Scenes
{
	// Levels 1-9: the mini-game of part 0-8, by turns Hazard Zapper, Distractions and the cloak.
	static void MiniGame(int part)
	{
		Common();
		// Parts 0, 3 and 6 play the zapper, 1, 4 and 7 the distractions, and 2, 5 and 8 the cloak.
		// Part 4 gives 4 % 3 = 1, the distractions.
		if (part % 3 == 0)
			ZapperGame(part);
		else if (part % 3 == 1)
			DistractionGame(part);
		else
			CloakGame(part);
	}

	// Hazards rise from five spawn points in front of a street ten units away.
	static void ZapperGame(int part)
	{
		SpriteObject("Street", null, new Vector3(0, 0, 5));
		// A 16-unit quad behind the spawn points, drawn on the Background layer.
		GameObject clouds = Quad("Clouds", new Vector3(0, 3, 4), 16, false);
		clouds.AddComponent<AnimateUVs>();
		clouds.AddComponent<RenderLayer>().layerName = "Background";
		// Three true hazards, which glow red, and two safe signs, which glow green. Every spawn
		// point shares this one array.
		Hazard[] hazards = { HazardPrefab("Car", true), HazardPrefab("Phone", true), HazardPrefab("Headphones", true), HazardPrefab("Crossing", false), HazardPrefab("TrafficLight", false) };
		SpawnPoint[] spawns = new SpawnPoint[5];
		for (int i = 0; i < spawns.Length; i++)
		{
			// X runs -5, -2.5, 0, 2.5, 5 while y alternates -1 and 1.5. Each point gets an offset
			// of three units down.
			spawns[i] = Make("SpawnPoint" + i, null, new Vector3(-5 + 2.5f * i, i % 2 == 0 ? -1 : 1.5f, 0)).AddComponent<SpawnPoint>();
			spawns[i].hazards = hazards;
			spawns[i].spawnOffset = new Vector3(0, -3, 0);
		}
		ParticleSystem burst = Burst("ZapBurst");
		Zapper[] zappers = new Zapper[2];
		for (int i = 0; i < zappers.Length; i++)
		{
			// Zappers at the lower corners, x ±7 and y -5, sharing one burst prefab.
			zappers[i] = Make("Zapper" + i, null, new Vector3(i == 0 ? -7 : 7, -5, 0)).AddComponent<Zapper>();
			zappers[i].burst = burst;
		}

		GameObject go = MainCamera(new Vector3(0, 0, -10), false);
		HazardZapper game = go.AddComponent<HazardZapper>();
		Chassis(game, "MiniGameSkin", true);
		game.zappers = zappers;
		game.spawns = spawns;
		game.maxTime = 40;
		game.spawnRate = 0.8f;
		game.zapperSounds = new[] { Clip("Zap0"), Clip("Zap1"), Clip("Zap2") };
		game.hitSuccess = Clip("HitSuccess");
		game.hitFail = Clip("HitFail");
		game.ambient = Ambient("Traffic");
		// Tutorial 6. The null keeps the game over screen's own failure description.
		Screens(go, go.AddComponent<ZapperHTP>(), 6, part, null, "try again and zap only the hazards");
	}

	static Hazard HazardPrefab(string name, bool isHazard)
	{
		// The object passed to Engine.Prefab is the one it returns, so the collider and Hazard go
		// on the prefab itself.
		GameObject root = Engine.Prefab(Make(name));
		// A 2 x 2 box, thin in z.
		root.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.2f);
		Hazard hazard = root.AddComponent<Hazard>();
		hazard.hazard = isHazard;
		hazard.glowColor = isHazard ? new Color(1, 0.2f, 0.2f, 1) : new Color(0.2f, 1, 0.3f, 1);
		hazard.glow = SpriteObject(name + "Glow", root.transform);
		hazard.sprite = SpriteObject(name + "Icon", root.transform);
		return hazard;
	}

	// Klang's eyes on a street one unit away; distractions pop up at its sides, gusts blow across.
	static void DistractionGame(int part)
	{
		SpriteObject("Street", null, new Vector3(0, 0, 2));
		Transform klang = SpriteObject("Klang", null, new Vector3(0, -0.35f, 0.5f)).transform;
		// The eyes sit 0.06 either side of Klang's centre, slightly nearer the camera in z.
		Eye[] eyes = { MakeEye("EyeLeft", klang, new Vector3(-0.06f, 0.1f, -0.01f)), MakeEye("EyeRight", klang, new Vector3(0.06f, 0.1f, -0.01f)) };
		string[] names = { "Phone", "Ball", "Puppy", "IceCreamVan" };
		Distraction[] distractions = new Distraction[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Each distraction is a sprite prefab named from the list, with a Distraction
			// component added.
			GameObject d = Engine.Prefab(SpriteObject(names[i], null).gameObject);
			distractions[i] = d.AddComponent<Distraction>();
		}
		GustSpawner gusts = Make("Gusts", null, new Vector3(-0.3f, 0.25f, 1)).AddComponent<GustSpawner>();
		gusts.size = new Vector3(0.6f, 0.3f, 0);
		gusts.frequency = 0.5f;
		GameObject gust = Engine.Prefab(Make("Gust"));
		gust.AddComponent<Gust>();
		gust.AddComponent<GustRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		// The prefab's Gust added above, read back through GetComponent.
		gusts.gust = gust.GetComponent<Gust>();

		GameObject go = MainCamera(new Vector3(0, 0, -1), false);
		Distractions game = go.AddComponent<Distractions>();
		Chassis(game, "MiniGameSkin", true);
		game.distractions = distractions;
		game.eyes = eyes;
		game.maxDistractions = 5;
		game.buttonLeft = Clip("ButtonLeft");
		game.buttonRight = Clip("ButtonRight");
		game.distractionSpawn = new[] { Clip("Pop0"), Clip("Pop1") };
		game.distractionDespawn = Clip("Despawn");
		game.success = Clip("Success");
		game.ambient = Ambient("Street");
		Screens(go, go.AddComponent<DistractionHTP>(), 7, part, "Wuh-oh! Klang got too distracted to cross safely.", "try again and keep Klang's eyes on the road");
	}

	static Eye MakeEye(string name, Transform parent, Vector3 position)
	{
		Eye eye = SpriteObject(name, parent, position).gameObject.AddComponent<Eye>();
		// Layered by z: iris 0.001 and pupil 0.002 nearer the camera than the eye sprite.
		eye.iris = SpriteObject(name + "Iris", eye.transform, new Vector3(0, 0, -0.001f)).transform;
		eye.pupil = SpriteObject(name + "Pupil", eye.transform, new Vector3(0, 0, -0.002f)).transform;
		return eye;
	}

	// The ship under a one-unit field quad one unit from the camera; its UVs run 0..1 so the
	// field's painting and the cursor follow the taps.
	static void CloakGame(int part)
	{
		SpriteObject("Stars", null, new Vector3(0, 0, 3)).gameObject.AddComponent<Rotate>().speed = 2;
		SpriteObject("Ship", null, new Vector3(0, 0, 0.2f));
		Camera shipCamera = Make("ShipCamera", null, new Vector3(0, 0, -1)).AddComponent<Camera>();
		// Disabled, so it draws only when its Render is called. Its 64 x 64 target, with a 16-bit
		// depth buffer, matches the field's textures.
		shipCamera.enabled = false;
		shipCamera.targetTexture = new RenderTexture(64, 64, 16);
		shipCamera.gameObject.AddComponent<CameraFOV>();

		GameObject fieldObject = Quad("ForceField", Vector3.zero, 1, true);
		Audio(fieldObject);
		DrawField draw = fieldObject.AddComponent<DrawField>();
		// Both field textures are 64 x 64 without depth, the same size as the ship camera's
		// target.
		draw.drawing = new RenderTexture(64, 64, 0);
		draw.field = new RenderTexture(64, 64, 0);
		draw.brush = Art("Brush", 64, 64);
		draw.blurShader = Shader.Find("Hidden/FastBlur");
		draw.shipRenderer = shipCamera;
		draw.fieldStart = Clip("FieldStart");
		draw.fieldLoop = Clip("FieldLoop");
		draw.fieldEnd = Clip("FieldEnd");
		// The shared field texture is the material's main texture. The shader's values are set by
		// property name.
		Material material = new Material(Shader.Find("Klang/ForceField")) { mainTexture = draw.field };
		material.SetFloat("_EdgeAlpha", 1);
		material.SetFloat("_BumpAmt", 10);
		material.SetFloat("_ShieldAlpha", 0.5f);
		fieldObject.GetComponent<MeshRenderer>().sharedMaterial = material;

		SpriteRenderer cursor = SpriteObject("CloakCursor", null, new Vector3(0, 0, -0.1f));
		// The quad's mesh collider exists because Quad was asked for one.
		cursor.gameObject.AddComponent<AttachToMouse>().sphere = fieldObject.GetComponent<MeshCollider>();
		cursor.gameObject.AddComponent<AttachObjects>().transforms = new[] { SpriteObject("CloakBeam", null, new Vector3(0, -0.45f, -0.05f)).transform };

		GameObject go = MainCamera(new Vector3(0, 0, -1), false);
		ForceField game = go.AddComponent<ForceField>();
		Chassis(game, "MiniGameSkin", true);
		game.field = draw;
		game.completeSound1 = Clip("Complete1");
		game.completeSound2 = Clip("Complete2");
		game.ambient = Ambient("Hum");
		Screens(go, go.AddComponent<ForceFieldHTP>(), 8, part, null, null);
	}

	// Level 13: liftoff. Four seats one unit from the camera, each with a bot, a shake, a light and a
	// belt whose ends are a fifth of a unit apart.
	static void Liftoff()
	{
		Common();
		SpriteObject("Cabin", null, new Vector3(0, 0, 1));
		ParticleSystem burst = Burst("BeltBurst"), handleBurst = Burst("HandleBurst");
		Seatbelt[] belts = new Seatbelt[4];
		Bot[] bots = new Bot[4];
		SpriteRenderer[] lights = new SpriteRenderer[4];
		Shake[] shakes = new Shake[4];
		for (int i = 0; i < 4; i++)
		{
			// Seat x values are -0.45, -0.15, 0.15 and 0.45, 0.3 apart. The light above each seat
			// uses the same x.
			float x = -0.45f + 0.3f * i;
			Transform seat = Make("Seat" + i, null, new Vector3(x, 0, 0.1f)).transform;
			shakes[i] = seat.gameObject.AddComponent<Shake>();
			shakes[i].chair = SpriteObject("Chair" + i, seat).transform;
			bots[i] = SpriteObject("Bot" + i, seat, new Vector3(0, 0.05f, -0.02f)).gameObject.AddComponent<Bot>();
			// Only the third bot is wonkey.
			bots[i].wonkey = i == 2;
			bots[i].head = SpriteObject("Head" + i, bots[i].transform, new Vector3(0, 0.1f, 0)).transform;
			bots[i].footLeft = SpriteObject("FootLeft" + i, bots[i].transform, new Vector3(-0.03f, -0.12f, 0)).transform;
			bots[i].footRight = SpriteObject("FootRight" + i, bots[i].transform, new Vector3(0.03f, -0.12f, 0)).transform;
			bots[i].eyes = new[] { MakeEye("BotEyeLeft" + i, bots[i].head, new Vector3(-0.02f, 0, -0.01f)), MakeEye("BotEyeRight" + i, bots[i].head, new Vector3(0.02f, 0, -0.01f)) };
			shakes[i].bots = new[] { bots[i].transform };
			lights[i] = SpriteObject("Light" + i, null, new Vector3(x, 0.4f, 0.1f));

			GameObject beltObject = Make("Seatbelt" + i, null, new Vector3(x, 0, 0));
			Audio(beltObject);
			Seatbelt belt = belts[i] = beltObject.AddComponent<Seatbelt>();
			// The handles sit at the Seatbelt component's own start and end values, read just
			// after it is added.
			belt.startHandle = SpriteObject("BeltStart" + i, beltObject.transform, belt.start);
			belt.endHandle = SpriteObject("BeltEnd" + i, beltObject.transform, belt.end);
			belt.arrows = new SpriteRenderer[3];
			for (int a = 0; a < belt.arrows.Length; a++)
				belt.arrows[a] = SpriteObject("BeltArrow" + i + a, beltObject.transform);
			// All four belts share one burst prefab and one handle burst prefab.
			belt.burst = burst;
			belt.handleBurst = handleBurst;
			belt.dragStart = Clip("DragStart");
			belt.dragEnd = Clip("DragEnd");
			belt.dragFail = Clip("DragFail");
			belt.dragAlert = Clip("DragAlert");
			belt.dragSuccess = Clip("DragSuccess");
		}

		GameObject go = MainCamera(new Vector3(0, 0, -1), false);
		Seatbelts game = go.AddComponent<Seatbelts>();
		Chassis(game, "MiniGameSkin", false);
		game.seatbelts = belts;
		game.bots = bots;
		game.lights = lights;
		game.shakes = shakes;
		game.startEngines = Clip("StartEngines");
		game.ambient = Ambient("CabinHum");
		game.rocket = Ambient("Rocket");
		game.countdownClip = Ambient("Countdown");
		// Part 0 here, so the game over screen shows part 0's image and names.
		Screens(go, go.AddComponent<SeatbeltHTP>(), 9, 0, "Wuh-oh! A babybot wasn't buckled in for lift-off.", "try again and keep them all strapped in");
		// This must follow Screens, which sets cogs to 100.
		go.GetComponent<GameOverScreen>().cogs = 0;
		EndGameScreen end = go.AddComponent<EndGameScreen>();
		end.overlay = Art("EndGameOverlay");
		end.skin = Skin("EndGameSkin");
		end.buttonSound = Clip("Button");
		ResetConfirm(go);
	}

	// How to play, game over, pause, loading and blur on the controller's camera object; a null
	// failure text keeps the game over screen's own, which is the cloak's.
	static void Screens(GameObject go, HowToPlay howToPlay, int tutorial, int part, string failDescription, string failCTA)
	{
		howToPlay.skin = Skin("HowToPlaySkin");
		howToPlay.overlay = Art("HowToPlayOverlay");
		howToPlay.tutorialIndex = tutorial;
		howToPlay.buttonSound = Clip("Button");
		go.AddComponent<BlurEffect>();
		GameOverScreen gameOver = go.AddComponent<GameOverScreen>();
		gameOver.skin = Skin("GameOverSkin");
		gameOver.overlay = Art("GameOverOverlay");
		gameOver.partImage = Art("Part" + part);
		gameOver.failureImage = Art("Failure");
		gameOver.homeIcon = Art("HomeIcon");
		gameOver.buttonSound = Clip("Button");
		gameOver.part = PartNames[part];
		gameOver.partEnglish = PartEnglish[part];
		gameOver.partDescription = "NOW KLANG CAN FIX THE " + PartEnglish[part] + "!";
		if (failDescription != null)
			gameOver.failDescription = failDescription;
		if (failCTA != null)
			gameOver.failCTA = failCTA;
		gameOver.partIndex = part;
		gameOver.cogs = 100;
		gameOver.levelSelect = gameOver.levelShip = 0;
		Pause(go, 0, true);
		Loading(go);
	}

	static AudioSource Ambient(string name)
	{
		// A separate object named after the clip, with that clip set to loop. This method does not
		// start playing it.
		AudioSource source = Make(name).AddComponent<AudioSource>();
		source.clip = Clip(name);
		source.loop = true;
		return source;
	}

	// A particle burst prefab that removes itself, drawn over the scene.
	static ParticleSystem Burst(string name)
	{
		GameObject go = Engine.Prefab(Make(name));
		ParticleSystem particles = go.AddComponent<ParticleSystem>();
		// Half a second, so each burst reports itself finished after 0.5 s.
		particles.duration = 0.5f;
		go.AddComponent<ParticleSystemAutoDestroy>();
		go.AddComponent<RenderLayer>().layerName = "Over";
		return particles;
	}

	// A quad of the given size facing the camera, UVs 0..1, with a mesh collider if asked.
	static GameObject Quad(string name, Vector3 position, float size, bool collider)
	{
		GameObject go = Make(name, null, position);
		go.transform.localScale = new Vector3(size, size, size);
		Mesh mesh = new Mesh { name = name };
		// A unit square centred on the origin and scaled by size, so a size of 16 spans ±8. UV (0,
		// 0) is at the lower left.
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		// Both triangles wind clockwise seen from negative z, which Unity draws as the front face.
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		if (collider)
			go.AddComponent<MeshCollider>().sharedMesh = mesh;
		return go;
	}
}
