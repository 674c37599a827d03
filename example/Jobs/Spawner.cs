// Job `spawner`: scpSpawner per lane with scpMultiLine springs and scpCarColls cars, behind a scpCarJoystickCtrl leader
// driven by its UIJoystick along a scpPath; the minimap and the second camera it hands the cars to.
using System;
using System.Collections.Generic;
using System.Linq;
using ElroTor;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
	/// <summary>
	/// Builds a traffic scene of several lanes. Each lane has a ring route, a joystick-driven
	/// leader car and a scpSpawner that places follower cars and spring objects behind the leader.
	/// Every spawner shares one minimap and one second camera. Build sets kVars' static fields
	/// first, activates each object once its fields are set, steps one frame, starts every spawner,
	/// then runs past the start delay. Drive presses each lane's joystick through its pointer
	/// handlers, and Print walks each lane from its leader back through its cars. Run then checks
	/// accident detection and ends with a build asking for -2 cars.
	/// </summary>
	public static class SpawnerJob
	{
		/// <summary>
		/// One lane's objects, kept so Drive and Print can reach them after Build returns.
		/// </summary>
		public sealed class Lane
		{
			public scpSpawner Spawner;
			public scpCarJoystickCtrl Leader;
			public UIJoystick Stick;
			public Transform Cars, Springs;
		}
		public sealed class Scene
		{
			public List<Lane> Lanes = new List<Lane>();
			public scpMiniMap Map;
			public scpSmoothLookAt Cam2;
		}

		// One lane: its ring of waypoints, route and path, joystick, leader and spawner.
		static Lane BuildLane(Scene s, Args a, int l, Transform canvas, scpSplitScreen split)
		{
			var lane = new Lane();
			// Lane l's ring has 8 waypoints and a radius that grows by 4 per lane, so the defaults
			// give 60 for lane 0 and 64 for lane 1. The route length is 800.
			scpWPRoute route = Rig.Route(Rig.Ring(8, a.Float("radius", 60f) + 4f * l, 8 * l), a.Float("length", 800f));
			GameObject p = Host.Inactive("Path" + l);
			scpPath path = p.AddComponent<scpPath>();
			p.SetActive(true);
			// The path receives the route's waypoint positions in order, so the leader's scpPath
			// and the spawner's route follow the same points.
			for (int i = 0; i < route.pliMyRoute.Count; i++) path.vAddWP(route.v3GetWPPos(i));

			GameObject stick = Host.Inactive("Joystick" + l, canvas);
			// Sticks sit 300 px apart, with lane 0 at (150, 150) and lane 1 at (450, 150).
			stick.AddComponent<RectTransform>().position = new Vector3(150f + 300f * l, 150f, 0f);
			lane.Stick = stick.AddComponent<UIJoystick>();
			lane.Stick.stick = Rig.Child(stick.transform, "Knob", Vector3.zero).transform;
			stick.SetActive(true);

			GameObject lead = Host.Inactive("Lead" + l);
			scpCarAnimatorCtr anim = Rig.Car(lead);
			lane.Leader = lead.AddComponent<scpCarJoystickCtrl>();
			Inspector.Set(lane.Leader, "gscJoystick", lane.Stick);
			Inspector.Set(lane.Leader, "gscAnimator", anim);
			Inspector.Set(lane.Leader, "gfSpeedCft", a.Float("cft", 30f));
			lane.Leader.pscPath = path;
			// The scnDmpFctFllwr already on the leader receives the same route and animator before
			// the leader is activated.
			scnDmpFctFllwr dmp = lead.GetComponent<scnDmpFctFllwr>();
			dmp.pscRoute = route;
			Inspector.Set(dmp, "gscAnimator", anim);
			lead.SetActive(true);
			// Only lane 0's leader becomes the minimap's player.
			if (l == 0) Inspector.Set(s.Map, "gtPlayer", lead.transform);

			GameObject sp = Host.Inactive("Spawner" + l);
			lane.Spawner = sp.AddComponent<scpSpawner>();
			Inspector.Set(lane.Spawner, "giLane", l);
			Inspector.Set(lane.Spawner, "gtTarget", lead.transform);
			// The holder is stored in the Lane and set on the spawner in one expression, so Print
			// later reads the cars from the same transform the spawner fills.
			Inspector.Set(lane.Spawner, "gtHolderObjs", lane.Cars = new GameObject("Cars" + l).transform);
			Inspector.Set(lane.Spawner, "goPrefabObj", Rig.FollowerPrefab(l, false));
			Inspector.Set(lane.Spawner, "gtHolderSpr", lane.Springs = new GameObject("Springs" + l).transform);
			GameObject spring = Rig.Prefab("Spring" + l);
			spring.AddComponent<scpMultiLine>();
			Inspector.Set(lane.Spawner, "goPrefabSpr", spring);
			// Consecutive cars are spaced along z by `gap`, 8 by default.
			Inspector.Set(lane.Spawner, "gv3Translate", new Vector3(0f, 0f, a.Float("gap", 8f)));
			Inspector.Set(lane.Spawner, "gscPath", route);
			Inspector.Set(lane.Spawner, "gscMiniMap", s.Map);
			Inspector.Set(lane.Spawner, "gsc2ndCam", s.Cam2);
			Inspector.Set(lane.Spawner, "gscSpScreen", split);
			Inspector.Set(lane.Spawner, "gfRBMass", a.Float("mass", 900f));
			sp.SetActive(true);
			return lane;
		}

		// The scene: HUD canvas with the minimap's canvas and the joysticks, the minimap, the second camera, the lanes; spawners started.
		public static Scene Build(Args a, scpSplitScreen split = null)
		{
			var s = new Scene();
			// kVars' statics are set before any component here wakes, and a mode name TryParse
			// rejects falls back to eDamped.
			kVars.peMode = Enum.TryParse(a.Str("mode", "eDamped"), out E_MotionType m) ? m : E_MotionType.eDamped;
			kVars.pbModeTL = a.Bool("tl", false);
			kVars.pxTrfInc = new kVars.X_TrfIncident { bInRace = true };
			GameObject canvas = new GameObject("Canvas", typeof(Canvas));
			GameObject map = Host.Inactive("MiniMap");
			s.Map = map.AddComponent<scpMiniMap>();
			Inspector.Set(s.Map, "gtCanvas", Rig.Child(canvas.transform, "MiniMapView", Vector3.zero).transform);
			GameObject icon = Rig.Prefab("Icon");
			icon.AddComponent<SpriteRenderer>();
			Inspector.Set(s.Map, "goIcon2dObject", icon);
			Inspector.Set(s.Map, "gxEnemyIcon", Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(4f, 4f)));
			Inspector.Set(s.Map, "gfIconRadius", a.Float("map-radius", 30f));
			map.SetActive(true);
			GameObject cam = Host.Inactive("Cam2");
			cam.AddComponent<Camera>();
			s.Cam2 = Inspector.Set(cam.AddComponent<scpSmoothLookAt>(), "gv3Offset", new Vector3(0f, 6f, -10f));
			cam.SetActive(true);
			for (int l = 0; l < a.Int("lanes", 2); l++) s.Lanes.Add(BuildLane(s, a, l, canvas.transform, split));
			// One step lets every component wake before vStart. The frames that follow cover the
			// start delay plus two more.
			Host.Step(PlatoonJob.Dt);
			foreach (Lane lane in s.Lanes) lane.Spawner.vStart(a.Int("cars", 3), a.Float("offset", 10f), a.Float("delay", 1f));
			Host.Frames(Mathf.CeilToInt(a.Float("delay", 1f) / PlatoonJob.Dt) + 2, PlatoonJob.Dt);
			return s;
		}

		// The player lets go of each lane's stick and drags it `push` radii up (negative: down), held for the seconds given.
		public static void Drive(Scene s, float seconds, params float[] push)
		{
			for (int l = 0; l < s.Lanes.Count; l++)
			{
				UIJoystick j = s.Lanes[l].Stick;
				// Calling OnPointerUp first releases any earlier drag. The same event is then
				// passed to OnPointerDown and OnDrag at 50 px per push unit above the stick's
				// centre, so push 0.6 gives 30 px. A lane beyond the last push value reuses it, so
				// Drive(s, 4, -1) pulls every stick down.
				j.OnPointerUp(null);
				var drag = new PointerEventData(EventSystem.current) { position = (Vector2)j.transform.position + new Vector2(0f, 50f * push[Math.Min(l, push.Length - 1)]) };
				j.OnPointerDown(drag);
				j.OnDrag(drag);
			}
			// The seconds are divided by PlatoonJob.Dt and rounded to a whole number of frames.
			Host.Frames(Mathf.RoundToInt(seconds / PlatoonJob.Dt), PlatoonJob.Dt);
		}

		static void Print(Scene s, string when)
		{
			Console.WriteLine("  " + when + " (t=" + Time.time.ToString("0.0") + " s)");
			foreach (Lane lane in s.Lanes)
			{
				// ahead starts at the leader and moves to each car after it is printed. Each gap
				// is therefore between neighbours, in the hierarchy order GetComponentsInChildren
				// returns.
				kCarValues ahead = lane.Leader;
				Console.WriteLine("    lane " + Inspector.Get<int>(lane.Spawner, "giLane") + ", stick vertical " + lane.Stick.vertical.ToString("0.00") + ":");
				foreach (kCarValues c in new[] { ahead }.Concat(lane.Cars.GetComponentsInChildren<scnDmpFctFllwr>()))
				{
					Console.WriteLine("      " + c.name + " pk " + c.pfPkmTot.ToString("0.00") + " wp " + c.piWPCurr + " speed " + (c.pfDeltaSpeed_ms * kVars.F_ms2Kmh).ToString("0.0") + " km/h at " + Rig.V(c.transform.position)
						+ (c == ahead ? "" : " gap " + (ahead.pfPkmTot - c.pfPkmTot).ToString("0.00") + " m"));
					ahead = c;
				}
				LineRenderer line = lane.Springs.GetComponentInChildren<LineRenderer>();
				// Only the first LineRenderer under the lane's spring holder is printed, with its
				// first and last points.
				Console.WriteLine("      spring " + line.name + " from " + Rig.V(line.transform.position) + " z-scale " + line.transform.localScale.z.ToString("0.00") + ", line " + Rig.V(line.GetPosition(0)) + " .. " + Rig.V(line.GetPosition(line.positionCount - 1)));
			}
		}

		[Job("spawner")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			Console.WriteLine("kVars.peMode " + kVars.peMode + ", stop flags " + kVars.pabCarsStopN.Length + ", minimap icons " + s.Map.transform.childCount + " (map on: " + Inspector.Get<bool>(s.Map, "gbActive") + "), 2nd cam on " + Inspector.Get<Transform>(s.Cam2, "gtTarget").name);
			var rb = s.Lanes[0].Cars.GetComponentsInChildren<Rigidbody>();
			Console.WriteLine("cars' rigidbodies: mass " + string.Join(",", rb.Select(r => r.mass)) + ", kinematic " + rb.All(r => r.isKinematic) + ", detect collisions " + rb.All(r => r.detectCollisions)
				+ ", triggers " + rb.All(r => r.GetComponent<BoxCollider>().isTrigger));
			Print(s, "spawned");
			Console.WriteLine("  spring coil's first points (spring's own axes): " + Rig.Coil(s.Lanes[0].Springs.GetComponentInChildren<LineRenderer>().transform));
			Drive(s, a.Float("drive", 6f), a.Float("push", 0.6f), a.Float("push1", 0.3f));
			Print(s, "after pushing the sticks");
			Drive(s, a.Float("brake", 4f), -1f);
			Print(s, "after pulling the sticks back");

			// The first two cars of lane 0 receive three contacts: a trigger from the other car's
			// Body collider, then a collision with the other's root collider, then one with its
			// Body. bAccident is printed after each.
			GameObject car = s.Lanes[0].Cars.GetChild(0).gameObject, other = s.Lanes[0].Cars.GetChild(1).gameObject;
			var body = other.transform.Find("Body").GetComponent<BoxCollider>();
			Host.Trigger("OnTriggerEnter", car, body);
			Console.WriteLine("trigger of " + car.name + " by " + other.name + "'s body: accident " + kVars.pxTrfInc.bAccident);
			Host.Collide("OnCollisionEnter", car, Host.MakeCollision(other.GetComponent<BoxCollider>(), Vector3.forward));
			Console.WriteLine("collision of " + car.name + " with " + other.name + " (untagged): accident " + kVars.pxTrfInc.bAccident);
			Host.Collide("OnCollisionEnter", car, Host.MakeCollision(body, Vector3.forward));
			Console.WriteLine("collision of " + car.name + " with " + other.name + "'s body: accident " + kVars.pxTrfInc.bAccident);

			Host.Reset();
			Console.WriteLine("mistake: no cars (cars=-2) ->");
			// After Reset, a single lane is built asking for -2 cars, and the line after it prints
			// how many cars, stop flags and camera targets result.
			s = Build(new Args(new[] { "cars=-2", "lanes=1" }));
			Console.WriteLine("  cars " + s.Lanes[0].Cars.childCount + ", stop flags " + kVars.pabCarsStopN.Length + ", 2nd cam target " + (Inspector.Get<Transform>(s.Cam2, "gtTarget") == null ? "none" : "set"));
		}
	}
}
