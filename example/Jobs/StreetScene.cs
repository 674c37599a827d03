// The main scene's race parts, shared by street-events, evaluate, tachometer, collision and race-end: level, HUD, route, player car, street events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElroTor;
using Greyman;
using UnityEngine;
using UnityEngine.UI;
using WP_Editor;

namespace Example
{
	/// <summary>
	/// Holds references to the race objects that Build creates, and stands in for physics while the
	/// car drives. Build runs Level first to reset statics and add one level's parameters, then
	/// creates the HUD, route, player, icon, photo camera, tachometer, street events with their
	/// scenery, chrono and evaluation zone, trigger and spawner. Last, it steps 130 frames. Nearly
	/// every object is created inactive, filled through Inspector.Set and only then activated, so
	/// components wake with their fields set. Drive steps the host and sends enter and exit
	/// messages for the body's overlaps with the trigger and evaluation boxes. Current and Record
	/// read the live event and the player's racer record from the game's statics.
	/// </summary>
	public sealed class StreetScene
	{
		public scpUIManager ui;
		public scpWPRoute route;
		public scnDmpFctFllwr car;
		public scpWPCarJoystickCtrl drive;
		public Slider speed;
		/// <summary>
		/// Holds the speed argument in km/h until Start writes it into the slider.
		/// </summary>
		float kmh;
		public BoxCollider body;
		public scpStEvTrigger trigger;
		public scpStreetEvs evs;
		public scpOnActivated[] events;
		public scpStEvEvaluate eval;
		public scpTachometer tacho;
		public scpSetStEvIcon icon;
		public scpSetStEvChrono chrono;
		public scpCamShot shot;
		public Image photo, photoIcon;
		public scpBarrier gate;
		/// <summary>
		/// The colliders the body overlapped at the last step, carried across Drive calls so an
		/// enter is sent once and an exit only when the overlap ends.
		/// </summary>
		readonly HashSet<Collider> inside = new HashSet<Collider>();

		public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
		{
			// An inactive object comes from Host.Inactive. SetParent with false keeps the local
			// position at zero under the parent.
			GameObject go = active ? new GameObject(name) : Host.Inactive(name);
			if (parent != null) go.transform.SetParent(parent, false);
			if (tag != null) go.tag = tag;
			return go;
		}
		public static T Add<T>(string name, Transform parent = null) where T : Component { return Obj(name, parent).AddComponent<T>(); }
		/// <summary>
		/// A 4 x 4 blank texture cut into one sprite, named so that icon choices can be told apart
		/// when printed.
		/// </summary>
		public static Sprite Icon(string name) { Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero); s.name = name; return s; }
		/// <summary>
		/// Transforms come back in the order of the names, so callers index them by position.
		/// </summary>
		public static Transform[] Parts(Transform parent, params string[] names) { return names.Select(n => Obj(n, parent).transform).ToArray(); }

		// A fresh game: statics as at start-up, the level's parameters, the saves of another run gone.
		public static void Level(Args a)
		{
			// Clears the statics a previous run may have left, so the new level starts at index 0
			// with no player or car values loaded.
			kGmParamsCtrlr.plkLevel = null;
			kGmParamsCtrlr.piLevelCurr = 0;
			kGmParamsCtrlr.pfPk1erStEv = 0f;
			kPlayerCtrlr.pkPlayer = null;
			kVars.plkCarValues = null;
			kVars.piSpeedLimit_Kmh = kVars.I_SpLIMIT_Kmh;
			kVars.peGameState = kVars.E_GameState.ePrepare;
			// Adds one level with no traffic cars. A car-type argument that does not parse falls
			// back to eCar.
			kGmParamsCtrlr.vAddItem(new kGameParams {
				iNCars = 0, fCarOffset = 20f, fSprElasticity = 1f, eCarType = Enum.TryParse(a.Str("car-type", "eCar"), out E_MotionType m) ? m : E_MotionType.eCar,
				iNStEvents = a.Int("events", 3), fDstStEvs = a.Float("spacing", 60f), fDstTriggerStEvs = a.Float("trigger-gap", 20f),
				fStEvDelay_s = a.Float("delay", 0.5f), fDstVarPerc = a.Float("vary", 10f) });
			// Seeding Random makes the random draws repeat for a given seed; the default seed is
			// 3.
			UnityEngine.Random.InitState(a.Int("seed", 3));
		}

		// The HUD's incident lamps, console and menus (scpUIManager), then the game reset scpGameManager.Awake does.
		public static scpUIManager Hud()
		{
			GameObject go = Obj("UI", null, null, false);
			scpUIManager ui = go.AddComponent<scpUIManager>();
			Transform t = go.transform;
			ui.poMainCanvas = Obj("MainCanvas", t); ui.poSettingsCanvas = Obj("Settings", t); ui.poBlackPanel = Obj("Black", t);
			ui.poHeader = Obj("Header", t); ui.poCharacterSelectBtn = Obj("SelectCar", t); ui.poRewardUI = Obj("Reward", t, null, false);
			ui.gtHolderGameBts = Obj("GameButtons", t).transform;
			ui.puitxScore = Add<Text>("Score", t); ui.puitxChrono = Add<Text>("Chrono", t);
			// Each lamp and the console get a transform field named "gt" plus the name, such as
			// gtSpLimit. They start inactive, so Incidents lists only lamps the game lights.
			foreach (string n in Lamps.Append("Console")) Inspector.Set(ui, "gt" + n, Obj(n, t, null, false).transform);
			Obj("Spinner", Obj("Wait", t, kVars.SZ_tgWait).transform, null, false);
			Text console = Add<Text>("ConsoleText", t);
			console.text = "";
			Inspector.Set(ui, "guitxConsole", console);
			Inspector.Set(ui, "gscJoystick", Obj("Joystick", t, null, false).AddComponent<UIJoystick>());
			Inspector.Set(ui, "gscCam", Add<Camera>("MainCamera", null));
			go.SetActive(true);
			// The reset runs after the HUD is active, as the scpGameManager.Awake comment
			// describes.
			kVars.vResetGame();
			return ui;
		}
		/// <summary>
		/// This order is also the order in which Incidents lists lit lamps.
		/// </summary>
		static readonly string[] Lamps = { "SpLimit", "Collision", "SprModeUsed", "TrfJam", "Warning", "OutTime", "InRace" };
		// The incident lamps lit on the HUD and the console text.
		public static string Incidents(scpUIManager ui)
		{
			// Output looks like [SpLimit,Collision] console "first | second", with console line
			// breaks turned into " | ".
			return "[" + string.Join(",", Lamps.Where(n => ui.transform.Find(n).gameObject.activeSelf)) + "] console \"" + ui.transform.Find("ConsoleText").GetComponent<Text>().text.Trim().Replace("\n", " | ") + "\"";
		}

		// A ring road of waypoints (each linked to both neighbours) and the route scpWPRoute takes on it.
		public static scpWPRoute Route(int points = 8, float radius = 120f)
		{
			GameObject go = Obj("Route", null, null, false);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Road" };
			scpWPRoute route = go.AddComponent<scpWPRoute>();
			Inspector.Set(route, "gtHolderWP", Obj("WPHolder", go.transform).transform);
			var wps = Enumerable.Range(0, points).Select(i => {
				kWayPoint w = Obj("WP_" + i, go.transform, "Waypoint").AddComponent<kWayPoint>();
				w.piSerial = i;
				// Point i sits at angle i * 2π / points on a circle in the XZ plane. With 8 points
				// and radius 120, WP_2 lands at about (120, 0, 0).
				w.transform.position = new Vector3(radius * Mathf.Sin(i * 2f * Mathf.PI / points), 0f, radius * Mathf.Cos(i * 2f * Mathf.PI / points));
				return w; }).ToList();
			// Each waypoint links to its next neighbour and then its previous one, and the modulo
			// closes the ring. With 8 points, WP_7 links to WP_0, and WP_0's previous is (0 + 8 -
			// 1) % 8 = WP_7.
			for (int i = 0; i < points; i++) { wps[i].lkGetConnections().Add(wps[(i + 1) % points]); wps[i].lkGetConnections().Add(wps[(i + points - 1) % points]); }
			route.pkWPStart = wps[0];
			go.SetActive(true);
			return route;
		}

		// The player's car: follower values, joystick drive with its speed slider, animator, fuel curve and a body with collisions and a mesh.
		public void Player(Args a)
		{
			GameObject go = Obj("Player", null, kVars.SZ_Player, false);
			scpCarAnimatorCtr anim = go.AddComponent<scpCarAnimatorCtr>();
			Inspector.Set(anim, "gscAnimBody", go.AddComponent<Animator>());
			car = go.AddComponent<scnDmpFctFllwr>();
			// The route must already exist, which is why Build creates it before it calls Player.
			car.pscRoute = route;
			Inspector.Set(car, "gscAnimator", anim);
			// Fuel curve keys: 9 at 0, 5 at 50, 10 at 120.
			Inspector.Set(go.AddComponent<scpFuelCons>(), "gxCCurve", new AnimationCurve(new Keyframe(0f, 9f), new Keyframe(50f, 5f), new Keyframe(120f, 10f)));
			drive = go.AddComponent<scpWPCarJoystickCtrl>();
			speed = Add<Slider>("SpeedSlider", null);
			// Only the slider's maximum is set here; its value stays unset until Start.
			speed.maxValue = kVars.I_SpeedMax_Kmh;
			kmh = a.Float("speed", 50f);
			Inspector.Set(drive, "gscSpSlider_Kmh", speed);
			Inspector.Set(drive, "gscAnimator", anim);
			Inspector.Set(drive, "gfAcel_ms", a.Float("accel", 8f));
			GameObject b = Obj("Body", go.transform, kVars.SZ_tgBody);
			body = b.AddComponent<BoxCollider>();
			body.size = new Vector3(2f, 1.5f, 4f);
			b.AddComponent<scpCarCollisions>();
			// Reads a Rigidbody that is expected on Body once scpCarCollisions is added, and makes
			// it kinematic so physics forces do not move the body.
			b.GetComponent<Rigidbody>().isKinematic = true;
			b.AddComponent<MeshFilter>().sharedMesh = Panel("CarMesh");
			go.SetActive(true);
		}
		// A 5 x 5 grid of vertices 1 m apart around the body's centre, to be dented.
		public static Mesh Panel(string name)
		{
			var m = new Mesh { name = name };
			// Vertex i goes to (i % 5 - 2, 0, i / 5 - 2): i = 0 is (-2, 0, -2), i = 12 is the
			// centre and i = 24 is (2, 0, 2). There are no triangles; the bounds come out 4 x 0 x
			// 4.
			m.vertices = Enumerable.Range(0, 25).Select(i => new Vector3(i % 5 - 2f, 0f, i / 5 - 2f)).ToArray();
			m.RecalculateBounds();
			return m;
		}

		// The whole street: HUD, route, player, street events with their trigger and evaluator, icon, chrono, tachometer, photo camera and spawner.
		public static StreetScene Build(Args a)
		{
			// Level must come first, because the route length and the spawner later read its
			// parameters through kGmParamsCtrlr.
			Level(a);
			var s = new StreetScene { ui = Hud(), route = Route() };
			s.Player(a);
			// Registered scenes can be loaded during a run; once that removes the trigger, Drive
			// stops early.
			Host.RegisterScene("Main", () => Obj("MainRoot"));
			Host.RegisterScene("Garage", () => Obj("GarageRoot"));

			// ePerHuida first, then the values 0 to 9, giving 11 events; position i here is event
			// i's index in gascStreetEvs.
			var types = new[] { kVars.E_StEvType.ePerHuida }.Concat(Enumerable.Range(0, 10).Select(i => (kVars.E_StEvType)i)).ToArray();
			s.icon = Add<scpSetStEvIcon>("StEvIcon");
			Inspector.Set(s.icon, "guiimImage", Add<Image>("IconImage", s.icon.transform));
			Inspector.Set(s.icon, "guitxStEvId", Add<Text>("IconId", s.icon.transform));
			// One icon per enum value 0 to 10, named after the value.
			Inspector.Set(s.icon, "gaxIcons", Enumerable.Range(0, 11).Select(i => (kVars.E_StEvType)i).Select(e => Icon(e.ToString())).ToArray());
			Inspector.Set(s.icon, "gacColor", new[] { Color.red, Color.white });

			GameObject shotGo = Obj("ShotCam", null, null, false);
			s.shot = shotGo.AddComponent<scpCamShot>();
			Inspector.Set(s.shot, "guiimImage", s.photo = Add<Image>("PhotoImage", Obj("Photo").transform));
			Inspector.Set(s.shot, "guiimIcon", s.photoIcon = Add<Image>("PhotoIcon"));
			Inspector.Set(s.shot, "gaspIcons", new[] { "none", "SL", "TL", "Risk" }.Select(Icon).ToArray());
			shotGo.SetActive(true);

			GameObject tachoGo = Obj("Tacho", null, null, false);
			s.tacho = tachoGo.AddComponent<scpTachometer>();
			Inspector.Set(s.tacho, "gkCar", s.car);
			// Dropping the five-letter prefix names each object after its field, so
			// guirtNeedlePathStEv becomes NeedlePathStEv, which StreetEvents finds by that name.
			foreach (string n in new[] { "guirtNeedle", "guirtNeedleSpLim", "guirtNeedleSpWanted", "guirtNeedleSpOptimus", "guirtNeedlePathAv", "guirtNeedlePathStEv", "guirtFuelSldNeedle", "guirtConsSldNeedle" })
				Inspector.Set(s.tacho, n, Obj(n.Substring(5), tachoGo.transform).AddComponent<RectTransform>());
			foreach (string n in new[] { "guitxSpWanted", "guitxWP", "guitxPk" }) Inspector.Set(s.tacho, n, Add<Text>(n.Substring(5), tachoGo.transform));
			Inspector.Set(s.tacho, "gtFuelIcon", Obj("FuelIcon", tachoGo.transform).transform);
			Inspector.Set(s.tacho, "gv2OffsetMinMax", new Vector2(-100f, 100f));
			tachoGo.SetActive(true);

			GameObject evsGo = Obj("StreetEvents", null, kVars.SZ_tgStEvent, false);
			s.evs = evsGo.AddComponent<scpStreetEvs>();
			GameObject scenery = Obj("Scenery", evsGo.transform, null, false);
			s.gate = Obj("Gate", scenery.transform, null, false).AddComponent<scpBarrier>();
			Inspector.Set(s.gate, "gtBarrier", Obj("Arm", s.gate.transform).transform);
			// The arm has two stances: bar 0 at rest, and bar 1 raised 1 m and turned 80 degrees
			// about z.
			Inspector.Set(s.gate, "gav3BarsPos", new[] { Vector3.zero, new Vector3(0f, 1f, 0f) });
			Inspector.Set(s.gate, "gav3BarsRot", new[] { Vector3.zero, new Vector3(0f, 0f, 80f) });
			s.gate.gameObject.SetActive(true);
			// Material names begin with G, Y, R and O, which are the letters StreetEvents.Show
			// prints for lit bulbs.
			var lamps = new[] { "Green", "Yellow", "Red", "Off" }.Select(n => new Material(Shader.Find("Standard")) { name = n }).ToArray();
			// Seconds for the first, middle and last movement phases; the defaults are 4, 3 and 4.
			Vector3 times = new Vector3(a.Float("first", 4f), a.Float("med", 3f), a.Float("last", 4f));
			// Scenery is chosen by event index: i = 0 has barriers and street lights, i = 1
			// traffic lights, i = 2 works and street lights, and i = 3 traffic lights and
			// barriers. Coins are 100 + 10i, so event 3 pays 130 by default.
			s.events = types.Select((e, i) => Event(s, evsGo.transform, e, lamps, new kVars.X_StObjs {
				bTLs = i % 2 == 1, bBarriers = i % 3 == 0, bObras = i % 4 == 2, bStLigths = i % 2 == 0, bIsProhibited = e == kVars.E_StEvType.eTank,
				v3MovTm_s = times, iCoins = a.Int("coins", 100) + 10 * i })).ToArray();
			Inspector.Set(s.evs, "gatScenary", new[] { scenery.transform });
			Inspector.Set(s.evs, "gascStreetEvs", s.events);
			// The index of the first eSL in types.
			Inspector.Set(s.evs, "gaiSLimitsIds", new[] { Array.IndexOf(types, kVars.E_StEvType.eSL) });
			Inspector.Set(s.evs, "gscTacho", s.tacho);
			Inspector.Set(s.evs, "gscOffScreenArrow", Add<OffScreenIndicator>("OffScreenArrow"));
			Inspector.Set(s.evs, "gscCam", Add<Camera>("StEvCam"));
			s.chrono = Obj("Chrono", evsGo.transform, null, false).AddComponent<scpSetStEvChrono>();
			Inspector.Set(s.chrono, "gascChrono", new[] { Add<TextMesh>("ChronoText", s.chrono.transform) });
			Inspector.Set(s.chrono, "gszText", "--:--");
			s.chrono.gameObject.SetActive(true);
			GameObject zone = Obj("EvalZone", evsGo.transform, null, false);
			zone.AddComponent<BoxCollider>().size = new Vector3(8f, 4f, 2f);
			s.eval = zone.AddComponent<scpStEvEvaluate>();
			Inspector.Set(s.eval, "gscStEvs", s.evs);
			Inspector.Set(s.eval, "gscPlayerVals", s.car);
			zone.SetActive(true);
			evsGo.SetActive(true);

			GameObject trig = Obj("StEvTrigger", null, null, false);
			trig.AddComponent<BoxCollider>().size = new Vector3(8f, 4f, 1f);
			s.trigger = trig.AddComponent<scpStEvTrigger>();
			Inspector.Set(s.trigger, "gscPlayerVals", s.car);
			Inspector.Set(s.trigger, "gscStEvs", s.evs);
			Inspector.Set(s.trigger, "gscPath", s.route);
			trig.SetActive(true);

			scpWPSpawner spawner = Add<scpWPSpawner>("Spawner");
			Inspector.Set(spawner, "gtTarget", s.car.transform);
			Inspector.Set(spawner, "gscPath", s.route);
			Inspector.Set(spawner, "gscTrEnter", s.trigger);
			// What scpGameManager.vCreateRoad does with the level: the route, then the spawner after 2 s.
			s.route.vCreateRouteLength(kGmParamsCtrlr.pfCarsSpace + kGmParamsCtrlr.pfStEvsSpaceAll);
			// Uses the level's values: no cars, a 20 m offset, elasticity 1 and the chosen car
			// type, with a 2 s delay.
			spawner.vStartSpawner(kGmParamsCtrlr.kCurr().iNCars, kGmParamsCtrlr.kCurr().fCarOffset, 2f, kGmParamsCtrlr.kCurr().fSprElasticity, kGmParamsCtrlr.kCurr().eCarType);
			// 130 frames at 1/60 s come to about 2.17 s, which is past the spawner's 2 s delay.
			Host.Frames(130, 1f / 60f);
			return s;
		}

		// One street event: its lights, barrier, works, street lights, the walker between two limits and three health bars.
		static scpOnActivated Event(StreetScene s, Transform parent, kVars.E_StEvType type, Material[] lamps, kVars.X_StObjs objs)
		{
			GameObject go = Obj("StEv_" + type, parent, null, false);
			scpOnActivated ev = go.AddComponent<scpOnActivated>();
			ev.geEsEvType = type;
			// Index order: 0 TLs, 1 Barriers, 2 Works, 3 Walker, 4 LimitA, 5 LimitB, 6 Lamp.
			// StreetEvents.Show finds these by name, as in Barriers/Door.
			Transform[] p = Parts(go.transform, "TLs", "Barriers", "Works", "Walker", "LimitA", "LimitB", "Lamp");
			// The walker's limits are 12 m apart, at local x = -6 and x = 6.
			p[4].localPosition = new Vector3(-6f, 0f, 0f);
			p[5].localPosition = new Vector3(6f, 0f, 0f);
			scpTFController tl = p[0].gameObject.AddComponent<scpTFController>();
			// Bulbs are created in the order G, Y, R, so child renderers list them in that order;
			// Show's TL(GYR) depends on it.
			Renderer[] bulbs = new[] { "G", "Y", "R" }.Select(n => Obj(n, p[0]).AddComponent<MeshRenderer>()).ToArray();
			Inspector.Set(tl, "gascRndrGreens", new[] { bulbs[0] });
			Inspector.Set(tl, "gascRndrYellows", new[] { bulbs[1] });
			Inspector.Set(tl, "gascRndrReds", new[] { bulbs[2] });
			Inspector.Set(tl, "gamtMats", lamps);
			scpBController bc = p[1].gameObject.AddComponent<scpBController>();
			Inspector.Set(bc, "gascBMoves", new[] { Add<scpBarrierMove>("Door", p[1]) });
			Inspector.Set(ev, "gascHBars", Enumerable.Range(0, 3).Select(i => {
				HealthBarBottle hb = Add<HealthBarBottle>("Bar" + i, go.transform);
				Inspector.Set(hb, "guiimFill", Add<Image>("Fill", hb.transform));
				// Critical starts inactive, so Show adds "!" only once the bar turns it on.
				Inspector.Set(hb, "gtCritical", Obj("Critical", hb.transform, null, false).transform);
				return hb; }).ToArray());
			Inspector.Set(ev, "gscPlayer", s.drive);
			Inspector.Set(ev, "gxClip", Host.MakeAudioClip("siren_" + type, 2f));
			Inspector.Set(ev, "gscTLCntrl", tl);
			Inspector.Set(ev, "gscBrCntrl", bc);
			Inspector.Set(ev, "gxObjs", objs);
			Inspector.Set(ev, "gatLimits", new[] { p[4], p[5] });
			Inspector.Set(ev, "gtObjMove", p[3]);
			Inspector.Set(ev, "gtHTls", p[0]);
			Inspector.Set(ev, "gtHBarriers", p[1]);
			Inspector.Set(ev, "gtHObras", p[2]);
			Inspector.Set(ev, "gatStreetLigths", new[] { p[6] });
			return ev;
		}

		// The physics engine's part while the car drives: OnTriggerEnter/Exit as the body's box starts or stops overlapping a trigger's box.
		public void Drive(float seconds, Action each = null, float dt = 1f / 60f)
		{
			// The step count is rounded, so 40 s at 1/60 s gives 2400 steps.
			for (int i = 0, n = Mathf.RoundToInt(seconds / dt); i < n; i++)
			{
				Host.Step(dt);
				// Unity's == treats a destroyed component as null, so the loop ends as soon as the
				// trigger is gone.
				if (trigger == null) return; // another scene was loaded
				// Only the trigger box and the evaluation box are tested against the body; any
				// other collider never gets messages here.
				Contacts.Track(body, new Collider[] { trigger.GetComponent<BoxCollider>(), eval.GetComponent<BoxCollider>() }, inside,
					c => Host.Trigger("OnTriggerEnter", c.gameObject, body), c => Host.Trigger("OnTriggerExit", c.gameObject, body));
				// The callback runs after this step's enter and exit messages, so it sees their
				// effects.
				each?.Invoke();
			}
		}

		public scpOnActivated Current { get { return evs.scGetStEvent(); } }
		/// <summary>
		/// The player's racer entry for the current level.
		/// </summary>
		public X_Racer Record { get { return kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr]; } }
		// The race starts as the start button tells the HUD, and the driver sets the speed slider.
		public void Start() { ui.vGameManager_GameStateChanged(kVars.E_GameState.eRaceOn, kVars.peGameState); speed.value = kmh; }
		/// <summary>
		/// Maps z so that 30 degrees gives -30 and 330 degrees gives 30.
		/// </summary>
		public static float Angle(Transform t) { float z = t.rotation.eulerAngles.z; return z > 180f ? 360f - z : -z; }
	}
}
