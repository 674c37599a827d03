// The race scene shared by the jobs `hud`, `game` and `day-night`: camera, sun, a ring road of waypoints, the curved world, sound,
// day-night cycle, the HUD (scpUIManager) with its joystick, buttons and panels, and the game manager (scpGameManager) last.
using System;
using System.Collections.Generic;
using System.Linq;
using calraNix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WP_Editor;

namespace Example
{
	/// <summary>
	/// Builds a complete race scene from job arguments and keeps the last one in Current. Build
	/// sets the shared level and camera state, registers builders for the "Main" and "Garage"
	/// scenes so that loading "Main" runs Objects again, builds the first scene directly, then
	/// steps the host once. Objects assembles the player car, camera, sun, a ring road of
	/// waypoints, the route and spawner, the curved world, sound, day-night cycle, HUD and game
	/// manager. Most parts are made inactive, their inspector fields are filled with Set, and only
	/// then are they activated, so their startup code sees the values. Stick and Shown let jobs
	/// press the joystick and read which HUD panels are visible.
	/// </summary>
	public static class RaceScene
	{
		/// <summary>
		/// Holds every part one build makes, so jobs can reach them after Objects returns.
		/// </summary>
		public sealed class Scene
		{
			public Camera cam; public scpCameraController camCtrl; public Light sun; public scpWPRoute route; public scpWPSpawner spawner;
			public CurvedWorldJob.Scene world; public scpSoundManager sound; public scpCicleDN cycle; public Transform carLights; public Transform[] streetLights;
			public scpUIManager ui; public scpGameManager game; public UIJoystick stick; public Slider throttle; public GameObject player; public scpScoreManager score;
			/// <summary>
			/// Keys are the twelve panel names from Hud, plus "HolderGameBts", "Springs",
			/// "2ndCamera" and "Settings".
			/// </summary>
			public readonly Dictionary<string, Transform> hud = new Dictionary<string, Transform>();
			/// <summary>
			/// Keyed by the button's short name, without the "Bt" prefix that the object name
			/// carries.
			/// </summary>
			public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
		}

		// A new game process: the level to play is the one kept between scenes; the "Main" scene (index 0) and the garage (index 1).
		public static Scene Build(Args a)
		{
			kGmParamsCtrlr.plkLevel = null;
			// With no `level` argument the game starts on level 2.
			kGmParamsCtrlr.piLevelCurr = a.Int("level", 2);
			kVars.peCamPos = kVars.E_CamPos.eTop;
			// A load of "Main" runs Objects again, which replaces Current with a new Scene.
			Host.RegisterScene("Main", () => Objects(a));
			Host.RegisterScene("Garage", () => new GameObject("GarageRoot"));
			// The first scene is built directly rather than through a scene load.
			Objects(a);
			// One 0.02 s step lets the freshly activated components run once before the scene is
			// handed back.
			Host.Step(0.02f);
			return Current;
		}

		/// <summary>
		/// With active false the node comes from Host.Inactive. SetParent with false keeps the
		/// local transform, and a null parent leaves the node at the root.
		/// </summary>
		static Transform Node(string name, Transform parent, bool active = true)
		{
			GameObject go = active ? new GameObject(name) : Host.Inactive(name);
			go.transform.SetParent(parent, false);
			return go.transform;
		}

		/// <summary>
		/// Makes four level settings. Index i adds i cars and i street events to the base counts
		/// and scales the middle curve value and the day-night period by i+1. With the defaults,
		/// level 0 has 3 cars, 3 events, curve limits (-4, 1, 4) and a 4 s cycle, and level 3 has 6
		/// cars, 6 events, (-4, 4, 4) and 16 s. bCamOnlyDriver is true only on the index equal to
		/// `driver-level`, so a value outside 0..3 leaves it false everywhere.
		/// </summary>
		static kGameParams[] Levels(Args a)
		{
			float max = a.Float("curve-max", 4f);
			return Enumerable.Range(0, 4).Select(i => new kGameParams {
				eCarType = E_MotionType.eCar, iNCars = a.Int("cars", 3) + i, fCarOffset = a.Float("offset", 20f), fSprElasticity = a.Float("elasticity", 2f),
				iNStEvents = a.Int("events", 3) + i, fDstStEvs = a.Float("event-space", 60f), fDstTriggerStEvs = 20f, v3RoadCurveLimits = new Vector3(-max, a.Float("curve", 1f) * (i + 1), max),
				bCamOnlyDriver = i == a.Int("driver-level", 3), fCicleDayNight_s = a.Float("daynight", 4f) * (i + 1) }).ToArray();
		}

		// The scene last built (a reload builds a new one).
		public static Scene Current { get; private set; }

		public static Scene Objects(Args a)
		{
			// Current is set first, so anything that reads it while the scene is being built sees
			// this scene.
			var s = Current = new Scene();
			GameObject player = s.player = new GameObject("PlayerCar") { tag = kVars.SZ_Player };
			player.AddComponent<scpCarColls>();
			player.AddComponent<BoxCollider>();
			// The driver seat and a pointer 10 units ahead are children of the car, and the camera
			// controller receives both.
			Transform driver = Node("DriverPos", player.transform), pointer = Node("Pointer", player.transform);
			driver.localPosition = new Vector3(0f, 1.2f, 0.3f); pointer.localPosition = new Vector3(0f, 1f, 10f);

			// The camera stays inactive until every other part has been built, at the final
			// activation loop.
			GameObject camGo = Host.Inactive("Main Camera");
			camGo.tag = "MainCamera";
			s.cam = camGo.AddComponent<Camera>();
			// Set returns the component, which lets the fields be chained. The controller gets
			// three offsets and a driver field of view taken from `driver-fov`.
			s.camCtrl = camGo.AddComponent<scpCameraController>().Set("gtTarget", player.transform).Set("gtPointer", pointer).Set("gtDriverPos", driver)
				.Set("gav3Offset", new[] { Vector3.zero, new Vector3(0f, 30f, -20f), new Vector3(0f, 5f, -12f) }).Set("gv3PosFOV", new Vector3(a.Float("driver-fov", 70f), 0f, 0f));
			s.sun = new GameObject("Sun").AddComponent<Light>();
			s.sun.intensity = a.Float("sun", 1.2f);

			// Waypoints sit on a circle. Waypoint i is at angle i·2π/n, with x = radius·sin and z
			// = radius·cos. With n = 8 and radius 60, waypoint 0 is at (0, 0, 60) and waypoint 2
			// at (60, 0, 0).
			int n = a.Int("waypoints", 8);
			float radius = a.Float("radius", 60f);
			var wps = Enumerable.Range(0, n).Select(i => { var w = new GameObject("WP_" + i) { tag = "Waypoint" }.AddComponent<kWayPoint>(); w.piSerial = i;
				w.transform.position = new Vector3(radius * Mathf.Sin(i * 2f * Mathf.PI / n), 0f, radius * Mathf.Cos(i * 2f * Mathf.PI / n)); return w; }).ToList();
			// Each waypoint links to its previous and next neighbour, and the modulo wraps the
			// ends: waypoint 0 links to n-1. With n = 1 both links point back to the waypoint
			// itself.
			for (int i = 0; i < n; i++) wps[i].lkGetConnections().AddRange(new[] { wps[(i + n - 1) % n], wps[(i + 1) % n] });
			// The route object stays inactive until its line holder and start waypoint are set.
			GameObject road = Host.Inactive("Route");
			road.AddComponent<MeshRenderer>();
			s.route = road.AddComponent<scpWPRoute>().Set("gtHolderWP", Node("HolderWP", road.transform));
			s.route.pkWPStart = wps[0];
			road.SetActive(true);
			s.spawner = new GameObject("Spawner").AddComponent<scpWPSpawner>().Set("gscPath", s.route);

			// The curved world's factor and hide parts are handed to the game manager and the HUD
			// later on.
			s.world = CurvedWorldJob.Build(a);
			// The app info object gets four link fields from the arguments before it is activated.
			GameObject info = Host.Inactive("AppInfo");
			scpAppInfo app = info.AddComponent<scpAppInfo>();
			app.SZ_PLAYSTORE_LINK = a.Str("playstore", "https://play.example.test/race"); app.SZ_APPSTORE_LINK = a.Str("appstore", "https://apps.example.test/race");
			app.SZ_FACEBOOK_LINK = a.Str("facebook", "https://social.example.test/race"); app.SZ_TWITTER_LINK = a.Str("twitter", "https://micro.example.test/race");
			info.SetActive(true);
			// The audio source is added before the manager, and both clips are assigned while the
			// object is still inactive.
			GameObject soundGo = Host.Inactive("SoundManager");
			soundGo.AddComponent<AudioSource>();
			s.sound = soundGo.AddComponent<scpSoundManager>();
			s.sound.pkBackground.pxClip = Host.MakeAudioClip("race-theme", 90f);
			s.sound.pkButton.pxClip = Host.MakeAudioClip("click", 0.2f);
			soundGo.SetActive(true);
			s.score = new GameObject("ScoreManager").AddComponent<scpScoreManager>();

			// The cycle object stays inactive until the final activation loop. Its car lights and
			// street lights are made inactive, and the street lights have no parent.
			GameObject cycle = Host.Inactive("DayNight");
			s.carLights = Node("CarLights", player.transform, false);
			s.streetLights = new[] { Node("StreetLight1", null, false), Node("StreetLight2", null, false) };
			GameObject iconGo = Host.Inactive("StEvIcon");
			iconGo.AddComponent<scpSetStEvIcon>().Set("guiimImage", new GameObject("StEvImage").AddComponent<Image>());
			iconGo.SetActive(true);
			// The cycle receives the camera, the sun, both sets of lights and an off-screen arrow,
			// with indicator value 1.
			s.cycle = cycle.AddComponent<scpCicleDN>().Set("gscCam", s.cam).Set("glSun", s.sun).Set("gtCarLigths", s.carLights).Set("gatStreetLigths", s.streetLights)
				.Set("gscOffScreenArrow", new GameObject("OffScreenArrow").AddComponent<Greyman.OffScreenIndicator>()).Set("giIndicator", 1);

			// The HUD is built before the game manager because the game manager takes s.ui.
			s.ui = Hud(s, a);
			GameObject gm = Host.Inactive("GameManager");
			s.game = gm.AddComponent<scpGameManager>().Set("glSun", s.sun).Set("gscWPSpawner", s.spawner).Set("gscRoute", s.route).Set("gscUIManager", s.ui)
				.Set("gscSlFct", s.world.factor).Set("gcAmbient", new Color(a.Float("ambient", 0.9f), 0.85f, 0.7f));
			s.game.pakLevelParams = Levels(a);
			// The HUD's back reference can only be set once both objects exist.
			s.ui.pscGameManager = s.game;
			// The activation order is camera, cycle, HUD, then game manager last.
			foreach (GameObject go in new[] { camGo, cycle, s.ui.gameObject, gm }) go.SetActive(true);
			return s;
		}

		/// <summary>
		/// Builds the main canvas, its panels, the joystick, the throttle, the reward panel and the
		/// buttons, and wires them into a UI manager. The manager's object is returned still
		/// inactive, and Objects activates it.
		/// </summary>
		static scpUIManager Hud(Scene s, Args a)
		{
			GameObject uiGo = Host.Inactive("UIManager");
			Transform canvas = new GameObject("MainCanvas").AddComponent<Canvas>().transform;
			foreach (string name in new[] { "WP", "SpLimit", "Collision", "SprModeUsed", "TrfJam", "Warning", "OutTime", "InRace", "Console", "BlackPanel", "Header", "CharacterSelectBtn" })
				s.hud[name] = Node(name, canvas);
			// Node returns Spinner. Its parent, WaitImage, is the object that receives the wait
			// tag.
			Node("Spinner", Node("WaitImage", canvas)).parent.tag = kVars.SZ_tgWait;
			s.hud["HolderGameBts"] = Node("HolderGameBts", canvas);
			s.hud["HolderGameBts"].localPosition = new Vector3(0f, -300f, 0f);
			// Springs and SecondCamera are root objects, and Settings gets a canvas of its own.
			s.hud["Springs"] = Node("HolderSprings", null);
			s.hud["2ndCamera"] = Node("SecondCamera", null);
			s.hud["Settings"] = new GameObject("SettingsCanvas").AddComponent<Canvas>().transform;
			Text console = Node("ConsoleText", s.hud["Console"]).gameObject.AddComponent<Text>();
			// The console text starts with the `console` argument followed by a newline.
			console.text = a.Str("console", "Console") + "\n";
			Text score = Node("Score", canvas).gameObject.AddComponent<Text>();
			score.gameObject.AddComponent<Animator>();
			Text chrono = Node("Chrono", canvas).gameObject.AddComponent<Text>();
			// The reward panel is created inactive, and the rewardUi fields point at its children.
			Transform reward = Node("RewardUI", canvas, false);
			Text rewardText = Node("RewardText", reward).gameObject.AddComponent<Text>();
			scpRewardUIController rewardUi = reward.gameObject.AddComponent<scpRewardUIController>();
			rewardUi.puitxReward = rewardText; rewardUi.ptAnimatedGiftBox = Node("GiftBox", reward); rewardUi.poSunburst = Node("Sunburst", reward).gameObject; rewardUi.poReward = rewardText.gameObject;

			Transform stickBase = Node("Joystick", canvas);
			// Both sides of the joystick use `stick-size`. Stick reads only the width.
			stickBase.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(a.Float("stick-size", 100f), a.Float("stick-size", 100f));
			stickBase.position = new Vector3(150f, 150f, 0f);
			s.stick = stickBase.gameObject.AddComponent<UIJoystick>();
			s.stick.stick = Node("Stick", stickBase);
			s.throttle = Node("Throttle", canvas).gameObject.AddComponent<Slider>();
			// The start blink is tied to the throttle slider, with scale (1.2, 1.2, 1).
			Node("StartBlink", canvas).gameObject.AddComponent<scpChangeBlinkSld>().Set("guislSldr", s.throttle).Set("gv3LocalScale", new Vector3(1.2f, 1.2f, 1f));

			scpUIManager ui = uiGo.AddComponent<scpUIManager>();
			// Pairs each manager field name with the hud key of the node it receives.
			foreach (var f in new[] { ("gtWP", "WP"), ("gtSpLimit", "SpLimit"), ("gtCollision", "Collision"), ("gtSprModeUsed", "SprModeUsed"), ("gtTrfJam", "TrfJam"), ("gtWarning", "Warning"),
				("gtOutTime", "OutTime"), ("gtInRace", "InRace"), ("gtConsole", "Console"), ("gtHolderSprings", "Springs"), ("gt2ndCamera", "2ndCamera"), ("gtHolderGameBts", "HolderGameBts") })
				ui.Set(f.Item1, s.hud[f.Item2]);
			ui.Set("guitxConsole", console).Set("gscHWorld", s.world.hide).Set("gscJoystick", s.stick).Set("gscCam", s.cam).Set("gscRoute", s.route)
				.Set("gv2GameBtsY", new Vector2(0f, a.Float("buttons-y", -120f)));
			ui.pscCamController = s.camCtrl;
			ui.poMainCanvas = canvas.gameObject; ui.poSettingsCanvas = s.hud["Settings"].gameObject; ui.poBlackPanel = s.hud["BlackPanel"].gameObject; ui.poHeader = s.hud["Header"].gameObject;
			ui.puitxScore = score; ui.puitxChrono = chrono; ui.poCharacterSelectBtn = s.hud["CharacterSelectBtn"].gameObject; ui.poRewardUI = reward.gameObject;
			// Fifteen buttons, each wired to one manager action.
			foreach (var b in new (string, UnityEngine.Events.UnityAction)[] { ("Settings", ui.vBtShowSettings), ("Sound", ui.vToggleSound), ("Music", ui.vToggleMusic),
				("Rate", ui.vRateApp), ("Facebook", ui.vOpenFacebookPage), ("Twitter", ui.vOpenTwitterPage), ("Click", ui.vButtonClickSound), ("CameraMode", ui.vSwapCameraMode),
				("CameraPos", ui.vSwapCameraPosition), ("Slide", ui.vSwapSlideBts), ("EndGame", ui.vEndGame), ("Restart", ui.vRestartGame), ("Garage", ui.vSelectCharacter), ("Exit", ui.vMenuExit), ("CloseReward", ui.vHideRewardUI) })
			{
				// Every button goes under HolderGameBts except CloseReward, which goes on the
				// reward panel.
				Button bt = Node("Bt" + b.Item1, b.Item1 == "CloseReward" ? reward : s.hud["HolderGameBts"]).gameObject.AddComponent<Button>();
				bt.onClick.AddListener(b.Item2);
				s.buttons[b.Item1] = bt;
			}
			return ui;
		}

		// The player's finger on the joystick, at a share (-1..1) of its radius; null lifts it.
		public static void Stick(Scene s, Vector2? share)
		{
			// Sends the joystick a simulated pointer event. A null share lifts the finger with
			// OnPointerUp.
			var e = new PointerEventData(EventSystem.current);
			if (share == null) { s.stick.OnPointerUp(e); return; }
			// r is half the joystick's width. The finger lands at the joystick centre plus
			// share·r, so a size of 100 at (150, 150) with share (1, 0) presses at (200, 150).
			float r = ((RectTransform)s.stick.transform).sizeDelta.x * 0.5f;
			e.position = (Vector2)s.stick.transform.position + share.Value * r;
			s.stick.OnPointerDown(e);
		}

		/// <summary>
		/// Joins with spaces the given hud names whose own active flag is on. Parent activity is
		/// ignored, and a name that is not a hud key throws.
		/// </summary>
		public static string Shown(Scene s, params string[] names) { return string.Join(" ", names.Where(n => s.hud[n].gameObject.activeSelf)); }
	}
}
