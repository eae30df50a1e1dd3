/*
 * Builds, in code, the objects of each scene; Register ties Boot, Menu and Level1 to Level3 to
 * their builders. Boot makes UI Root with one inactive view for each screen, each button named
 * after the view method it calls. It then adds the shared walls, the level table, the sounds, the
 * resource and plug-in objects and the car, which it keeps in carPrefab. Level puts that car into
 * a LevelController with load and unload zones and two cameras, so Boot has to run before any
 * level scene.
 */
using Framework.CameraControllers;
using Framework.CarMechanics;
using UnityEngine;

/// <summary>
/// The scenes Unity would load from the project: the boot scene with the UI and the long-lived
/// objects, the empty Menu backdrop and the level scenes, with the values an inspector would hold.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set only by Boot and read by Level; a level built before Boot gets null.
	/// </summary>
	private static GameObject carPrefab;

	public static void Register()
	{
		Engine.RegisterScene("Boot", Boot);
		Engine.RegisterScene("Menu", () => new GameObject("Backdrop"));
		// All three level scenes share one builder, so they differ only by the LevelData that Boot
		// gives them.
		for (int i = 1; i <= 3; i++) Engine.RegisterScene("Level" + i, Level);
	}

	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.SetActive(active);
		return g;
	}

	static T Widget<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	static UISprite Sprite(string name, Transform parent, string spriteName, bool active = true)
	{
		UISprite s = Widget<UISprite>(name, parent, active);
		s.spriteName = spriteName;
		return s;
	}

	/// <summary>An inactive screen with one button a view method, each aimed at the view.</summary>
	static T View<T>(Transform root, params string[] buttons) where T : MonoBehaviour
	{
		// The view's object is named after its type and starts inactive. Each button is a child
		// named after its method, so a click command with that name reaches it once the screen is
		// shown.
		T view = Widget<T>(typeof(T).Name, root, false);
		foreach (string method in buttons)
		{
			ButtonMessage b = Widget<ButtonMessage>(method, view.transform);
			b.target = view.gameObject;
			b.methodName = method;
		}
		return view;
	}

	static AudioSource Source(Transform parent, string name, float seconds, bool loop)
	{
		AudioSource s = Widget<AudioSource>(name, parent);
		// One mono channel at 44100 samples a second, so a 60 s clip has 2,646,000 samples.
		s.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
		s.loop = loop;
		return s;
	}

	static BoxCollider Box(GameObject g, Vector3 size, bool trigger)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static void Boot()
	{
		Transform ui = new GameObject("UI Root").transform;
		GUIModule gui = ui.gameObject.AddComponent<GUIModule>();
		gui.splashGUI = Obj("Splash", ui);
		gui.loadingGUI = Obj("Loading", ui, false);

		gui.startGameGUI = View<StartGameGUI>(ui, "PlayButtonPressed", "MoreGamesButtonPressed");
		gui.startGameGUI.MoreGamesTween = Widget<TweenPosition>("MoreGames", gui.startGameGUI.transform);
		gui.startGameGUI.MoreGamesTween.from = new Vector3(400, 0, 0);
		gui.startGameGUI.MoreGamesTween.duration = 0.5f;

		LevelSelectionGUI levels = gui.levelSelectionGUI = View<LevelSelectionGUI>(ui, "BackButtonPressed", "MoreGamesButtonPressed", "AdvertisementButtonPressed");
		levels.grid = Widget<UIGrid>("Grid", levels.transform);
		// With five cells to a row and UIGrid's 200-unit cells, the eighth cell (index 7) goes to
		// x 400, y -200.
		levels.grid.maxPerLine = 5;
		// The cell is a template, built inactive under the view rather than under the grid.
		LevelScrollItem cell = levels.scrollItem = Widget<LevelScrollItem>("LevelCell", levels.transform, false);
		cell.lvlNumber = Widget<UILabel>("Number", cell.transform);
		cell.LockSprite = Sprite("Lock", cell.transform, "lock");
		cell.message = cell.gameObject.AddComponent<ButtonMessage>();
		cell.message.target = levels.gameObject;
		cell.message.methodName = "LevelSelected";
		cell.stars = new UISprite[3];
		for (int i = 0; i < 3; i++) cell.stars[i] = Sprite("Star" + (i + 1), cell.transform, "star_off");
		cell.activeSpriteName = "star_on";
		cell.passiveSpriteName = "star_off";

		GameplayGUI play = gui.gameplayGUI = View<GameplayGUI>(ui, "SwitchCamera", "PauseButtonPressed", "AcceleratePressed", "AccelerateReleased",
			"BrakePressed", "BrakeReleased", "SwitchGear", "MoreGamesButtonPressed");
		play.wheelRadiusMin = 20;
		play.wheelRadiusMax = 100;
		play.wheelMaxAngle = 90;
		play.uiCamera = Widget<Camera>("UICamera", play.transform);
		// The wheel sits under WheelRing, so Look lists it as WheelRing/Wheel.
		play.wheelSprite = Sprite("Wheel", Obj("WheelRing", play.transform).transform, "wheel");
		play.gearForwardSprite = Sprite("GearForward", play.transform, "gear_forward");
		play.gearBackwardSprite = Sprite("GearBackward", play.transform, "gear_reverse");
		play.mirror = Sprite("Mirror", play.transform, "mirror", false).gameObject;
		play.timer = Widget<UILabel>("Timer", play.transform);

		gui.gameoverGUI = View<GameoverGUI>(ui, "RestartButtonPressed", "LevelSelectButtonPressed", "MoreGamesButtonPressed");
		gui.gameoverGUI.windowScale = Widget<TweenScale>("Window", gui.gameoverGUI.transform);
		gui.gameoverGUI.windowScale.from = Vector3.zero;
		gui.gameoverGUI.windowScale.duration = 0.3f;
		Widget<UILabel>("Title", gui.gameoverGUI.windowScale.transform).text = "Game over";

		gui.victoryGUI = View<VictoryGUI>(ui, "RestartButtonPressed", "NextLevelButtonPressed", "LevelSelectButtonPressed", "MenuButtonPressed");
		gui.victoryGUI.ActiveStarsTweeners = new TweenScale[3];
		for (int i = 0; i < 3; i++)
		{
			TweenScale star = gui.victoryGUI.ActiveStarsTweeners[i] = Widget<TweenScale>("Star" + (i + 1), gui.victoryGUI.transform);
			star.gameObject.AddComponent<UISprite>().spriteName = "star_on";
			// Each star starts at zero scale, so Look leaves it out until its tween plays it
			// towards the default full scale.
			star.from = star.transform.localScale = Vector3.zero;
			star.duration = 0.3f;
		}

		gui.pauseGUI = View<PauseGUI>(ui, "RestartButtonPressed", "ContinueButtonPressed", "LevelSelectButtonPressed", "MenuButtonPressed");
		gui.gameWinGUI = View<GameWinGUI>(ui, "MainMenuButtonPressed");
		gui.fullScreenADGUI = View<FullScreenADGUI>(ui, "CloseButtonPressed");

		// The two side walls, 100 long and centred at z 40 and x ±6, run from z -10 to 90. The end
		// wall at z 80 is 13 wide, exactly spanning their outer faces at ±6.5.
		GameObject walls = Engine.Prefab("Walls");
		Vector3[] wallAt = { new Vector3(-6, 0, 40), new Vector3(6, 0, 40), new Vector3(0, 0, 80) };
		Vector3[] wallSize = { new Vector3(1, 2, 100), new Vector3(1, 2, 100), new Vector3(13, 2, 1) };
		for (int i = 0; i < 3; i++)
		{
			GameObject wall = Obj("Wall", walls.transform);
			wall.transform.localPosition = wallAt[i];
			wall.layer = 8;
			Box(wall, wallSize[i], false);
		}

		LevelManager manager = new GameObject("LevelManager").AddComponent<LevelManager>();
		manager.currentLevel = new LevelData();
		manager.levelData = new LevelData[4];
		Transform start = Obj("CarStart", manager.transform).transform;
		// Entry 0 is the Menu, and entries 1 to 3 name Level1 to Level3. Only entries 0 and 1
		// start unlocked, and level times fall by 10 from 70 to 40. Every entry shares the one
		// CarStart transform and the same StarAttempts values.
		for (int i = 0; i < 4; i++)
		{
			manager.levelData[i] = new LevelData {
				levelNumber = i, sceneName = i == 0 ? "Menu" : "Level" + i, isLoked = i > 1, levelTime = 70 - 10 * i,
				LevelObstacles = i == 0 ? new GameObject[0] : new[] { walls }, CarPositionTransform = start,
				StarAttempts_3 = 1, StarAttempts_2 = 2, StarAttempts_1 = 3 };
		}

		SoundFactory sound = new GameObject("SoundFactory").AddComponent<SoundFactory>();
		sound.sources_music = new[] { Source(sound.transform, "music_Menu", 60, true), Source(sound.transform, "music_Gameplay", 60, true) };
		sound.sources_sound = new[] {
			Source(sound.transform, "sound_StartGame", 1, false), Source(sound.transform, "sound_GameOver", 2, false),
			Source(sound.transform, "sound_Victory", 2, false), Source(sound.transform, "sound_Accelerate", 1, false),
			Source(sound.transform, "sound_Engine", 5, true) };

		new GameObject("EventsUpdater").AddComponent<EventsUpdater>();
		GameObject resources = new GameObject("Resources");
		Res_Global res = resources.AddComponent<Res_Global>();
		// An empty container list; the download root comes from BUNDLE_URL or its default.
		res.dataContainer = new Res_Global.DataContainer[0];
		res.downloadPath = Settings.BundleUrl;
		resources.AddComponent<Res_Handler>();
		new GameObject("LoadMaster").AddComponent<LoadMaster>();
		new GameObject("PushListener").AddComponent<NativeGCMListener>();
		new GameObject("NotificationListener").AddComponent<NativeNotificationListener>();

		// The car is built once here and reused by every level through carPrefab.
		carPrefab = Car();
	}

	/// <summary>The truck: body box, Rigidbody, controller, detector, cargo, and a trigger at each end.</summary>
	static GameObject Car()
	{
		// The 2 by 1 by 4 body box spans z -2 to 2, so the unit trigger cubes at z 1.5 and -1.5
		// sit inside each end. Their listeners look for colliders named Zone, the name that Zone
		// gives.
		GameObject car = Engine.Prefab("Car");
		Rigidbody body = car.AddComponent<Rigidbody>();
		Box(car, new Vector3(2, 1, 4), false);
		car.AddComponent<CarCotroller>();
		car.AddComponent<CollisionDetector>().CarRigitbody = body;
		car.AddComponent<CarCargoContainer>().Cargo = Obj("Cargo", car.transform);
		foreach (CollisionDetector.colliderType end in new[] { CollisionDetector.colliderType.front, CollisionDetector.colliderType.back })
		{
			GameObject trigger = Obj(end.ToString(), car.transform);
			trigger.transform.localPosition = new Vector3(0, 0, end == CollisionDetector.colliderType.front ? 1.5f : -1.5f);
			Box(trigger, Vector3.one, true);
			TriggerListener listener = trigger.AddComponent<TriggerListener>();
			listener.colliderType = end;
			listener.targetColliderName = "Zone";
			listener.secondaryColliderName = string.Empty;
		}
		return car;
	}

	static GameObject Zone(string tag, float z)
	{
		// Each zone is named Zone and told apart by its tag; the 8-long trigger box puts the load
		// zone over z 16 to 24 and the unload zone over z 46 to 54.
		GameObject zone = new GameObject("Zone") { tag = tag };
		zone.transform.position = new Vector3(0, 0, z);
		Box(zone, new Vector3(4, 2, 8), true);
		return zone;
	}

	public static void Level()
	{
		new GameObject("LevelController").AddComponent<LevelController>().CarPrefab = carPrefab;
		GameObject load = Zone("LoadPoint", 20);
		load.AddComponent<CarLoadingPoint>().cargo = Obj("Cargo", load.transform);
		GameObject unload = Zone("UnloadPoint", 50);
		unload.AddComponent<CarUnloadingPoint>().cargo = Obj("Cargo", unload.transform);

		CameraController cameras = new GameObject("Cameras").AddComponent<CameraController>();
		cameras.cameras = new GameCamera[2];
		for (int i = 0; i < 2; i++)
		{
			// Only the chase camera, index 0, starts active, and only the cabin camera has the
			// mirror; SwitchCamera's modulo takes index 0 to 1 and back to 0.
			GameObject cam = Obj(i == 0 ? "ChaseCamera" : "CabinCamera", cameras.transform, i == 0);
			cam.AddComponent<Camera>();
			cameras.cameras[i] = cam.AddComponent<GameCamera>();
			cameras.cameras[i].haveMirror = i == 1;
		}
	}
}
