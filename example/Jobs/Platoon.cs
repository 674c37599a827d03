// Job `platoon`: scpWPSpawner + kCarValues + ElroTor.scnDmpFctFllwr + scpSpringWD on a scpWPRoute of kWayPoint children,
// driven by the leader's scpWPCarJoystickCtrl; plus the scene pieces (waypoint ring, route, cars) the traffic jobs share.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElroTor;
using UnityEngine;
using UnityEngine.UI;
using WP_Editor;

namespace Example
{
	// What an inspector does: private [SerializeField]s set by name; plus the traffic scenes' parts.
	public static class Rig
	{
		public static GameObject Child(Transform parent, string name, Vector3 local, string tag = "Untagged")
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.SetParent(parent, false);
			go.transform.localPosition = local;
			return go;
		}

		// A ring of waypoints, each joined to its two neighbours (serials first.. in creation order, as the routes index them).
		public static List<kWayPoint> Ring(int n, float radius, int first = 0)
		{
			var road = new GameObject("Road" + first);
			var wps = Enumerable.Range(0, n).Select(i =>
			{
				float a = 2f * Mathf.PI * i / n;
				var wp = Child(road.transform, kVarsWP.SZ_WP_name + (first + i), new Vector3(radius * Mathf.Sin(a), 0f, radius * Mathf.Cos(a)), kVarsWP.SZ_tgWaypoint).AddComponent<kWayPoint>();
				wp.piSerial = first + i;
				return wp;
			}).ToList();
			for (int i = 0; i < n; i++) { wps[i].lkGetConnections().Add(wps[(i + n - 1) % n]); wps[i].lkGetConnections().Add(wps[(i + 1) % n]); }
			return wps;
		}

		// A route from the ring's first waypoint; the inspector's no-route list forbids turning back at the start.
		public static scpWPRoute Route(List<kWayPoint> ring, float length)
		{
			GameObject go = Host.Inactive("Route" + ring[0].piSerial);
			var route = go.AddComponent<scpWPRoute>();
			Inspector.Set(route, "gtHolderWP", Child(go.transform, "Line", Vector3.zero).transform);
			Inspector.Set(route, "glkWpNoRoute", new List<kVarsWP.X_NoRoute> { new kVarsWP.X_NoRoute { iSerialPrev = -1, iSerialNode = ring[0].piSerial, iSerialNext = ring.Last().piSerial } });
			route.pkWPStart = ring[0];
			go.SetActive(true);
			route.vCreateRouteLength(length);
			return route;
		}

		// A car: body (tgBody) with renderer and animator, a wheel animator, back/front points, the driver seat; its animator controller.
		public static scpCarAnimatorCtr Car(GameObject car)
		{
			GameObject body = Child(car.transform, "Body", Vector3.zero, kVars.SZ_tgBody);
			body.AddComponent<BoxCollider>();
			body.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			var anim = car.AddComponent<scpCarAnimatorCtr>();
			Inspector.Set(anim, "gscAnimBody", body.AddComponent<Animator>());
			Inspector.Set(anim, "gascAnimWheels", new[] { Child(car.transform, "Wheels", Vector3.zero).AddComponent<Animator>() });
			Child(car.transform, "PtIni", new Vector3(0f, 0f, -2f), kVars.SZ_tgPtIni);
			Child(car.transform, "PtEnd", new Vector3(0f, 0f, 2f), kVars.SZ_tgPtEnd);
			Child(car.transform, "Driver", new Vector3(0f, 1.2f, 0.3f));
			return anim;
		}

		// A prefab kept under an inactive root, as an asset: its clones are active, it never runs.
		public static GameObject Prefab(string name)
		{
			GameObject assets = GameObject.Find("Assets") ?? Host.Inactive("Assets");
			return Child(assets.transform, name, Vector3.zero);
		}

		// The follower car prefab: scnDmpFctFllwr with skins (normal and traffic-light ones), collisions on the body (WP spawner) or the car.
		public static GameObject FollowerPrefab(int skin, bool bodyCollisions)
		{
			GameObject car = Prefab("Car");
			scpCarAnimatorCtr anim = Car(car);
			Inspector.Set(car.AddComponent<scnDmpFctFllwr>(), "gscAnimator", anim);
			var skins = car.AddComponent<scpCarSetSkin>();
			Func<string, Texture2D> tex = n => new Texture2D(4, 4) { name = n };
			Inspector.Set(skins, "gscRndr", car.GetComponentInChildren<MeshRenderer>(true));
			Inspector.Set(skins, "gatxSkins", new[] { tex("blue"), tex("white"), tex("black") });
			Inspector.Set(skins, "gatxSkinsTL", new[] { tex("TL-green"), tex("TL-yellow"), tex("TL-red") });
			Inspector.Set(skins, "giSkinId", skin);
			if (bodyCollisions) car.transform.Find("Body").gameObject.AddComponent<scpCarCollisions>();
			else { car.AddComponent<BoxCollider>(); car.AddComponent<scpCarColls>(); }
			return car;
		}

		public static Slider Slider(string name, float max)
		{
			var s = new GameObject(name).AddComponent<Slider>();
			s.maxValue = max;
			return s;
		}

		// A spring's first coil points S1..S3 in its own axes (built at the origin facing +Z).
		public static string Coil(Transform spring) { return string.Join(" ", Enumerable.Range(1, 3).Select(i => V(spring.Find("S" + i).localPosition))); }

		public static string V(Vector3 v) { return "(" + v.x.ToString("0.0") + "," + v.y.ToString("0.0") + "," + v.z.ToString("0.0") + ")"; }
	}

	public static class PlatoonJob
	{
		public sealed class Scene
		{
			public scpWPRoute Route;
			public scpWPCarJoystickCtrl Leader;
			public Slider Speed;
			public scpWPSpawner Spawner;
			public Transform Cars, Springs;
			public kCarValues[] Platoon { get { return new kCarValues[] { Leader.pscSFFr }.Concat(Cars.GetComponentsInChildren<scnDmpFctFllwr>()).ToArray(); } }
		}

		// The level's parameters as scpGameManager reads them, the route it creates, the leader, the spawner started after a delay.
		public static Scene Build(Args a, E_MotionType mode = E_MotionType.eDamped, scpSplitScreen split = null, bool target = true)
		{
			var s = new Scene();
			UnityEngine.Random.InitState(a.Int("seed", 5));
			kGmParamsCtrlr.piLevelCurr = 0;
			kGmParamsCtrlr.plkLevel = new List<kGameParams> { new kGameParams { iNCars = a.Int("cars", 4), fCarOffset = a.Float("offset", 10f), fSprElasticity = a.Float("elasticity", 0.5f),
				eCarType = mode, iNStEvents = 3, fDstStEvs = 100f, fDstTriggerStEvs = 20f } };
			kVars.pbModeTL = a.Bool("tl", true);
			s.Route = Rig.Route(Rig.Ring(a.Int("points", 8), a.Float("radius", 60f)), kGmParamsCtrlr.pfCarsSpace + kGmParamsCtrlr.pfStEvsSpaceAll);

			GameObject lead = Host.Inactive(kVars.SZ_Player);
			lead.tag = kVars.SZ_Player;
			scpCarAnimatorCtr anim = Rig.Car(lead);
			s.Leader = lead.AddComponent<scpWPCarJoystickCtrl>();
			s.Leader.pscSFFr = lead.GetComponent<scnDmpFctFllwr>();
			s.Leader.pscSFFr.pscRoute = s.Route;
			Inspector.Set(s.Leader.pscSFFr, "gscAnimator", anim);
			Inspector.Set(s.Leader, "gscAnimator", anim);
			Inspector.Set(s.Leader, "gscSpSlider_Kmh", s.Speed = Rig.Slider("SpeedSlider", kVars.I_SpeedMax_Kmh));
			lead.SetActive(true);

			GameObject trigger = Host.Inactive("StEvTrigger"); // the street events' trigger, off until a race runs
			GameObject sp = Host.Inactive("Spawner");
			s.Spawner = sp.AddComponent<scpWPSpawner>();
			Inspector.Set(s.Spawner, "gtTarget", target ? lead.transform : null);
			Inspector.Set(s.Spawner, "gtHolderObjs", s.Cars = new GameObject("Cars").transform);
			Inspector.Set(s.Spawner, "goPrefabObj", Rig.FollowerPrefab(a.Int("skin", -1), true));
			Inspector.Set(s.Spawner, "gtHolderSpr", s.Springs = new GameObject("Springs").transform);
			GameObject spring = Rig.Prefab("Spring");
			spring.AddComponent<scpSpringWD>();
			Inspector.Set(s.Spawner, "goPrefabSpr", spring);
			Inspector.Set(s.Spawner, "gscPath", s.Route);
			Inspector.Set(s.Spawner, "gscSpScreen", split);
			Inspector.Set(s.Spawner, "gscTrEnter", Inspector.Set(trigger.AddComponent<scpStEvTrigger>(), "gscPath", s.Route));
			Inspector.Set(s.Spawner, "gv3Translate", new Vector3(0f, 0f, a.Float("gap", 8f)));
			sp.SetActive(true);
			Host.Step(Dt);
			kGameParams lvl = kGmParamsCtrlr.kCurr();
			s.Spawner.vStartSpawner(lvl.iNCars, lvl.fCarOffset, 2f, lvl.fSprElasticity, lvl.eCarType);
			Host.Frames((int)(2f / Dt) + 3, Dt);
			return s;
		}

		public const float Dt = 1f / 30f;

		// Drives the leader at kmh for the given seconds (the slider is the HUD's speed control).
		public static void Drive(Scene s, float kmh, float seconds)
		{
			s.Speed.value = kmh;
			Host.Frames(Mathf.RoundToInt(seconds / Dt), Dt);
		}

		public static void Print(Scene s, string when)
		{
			Console.WriteLine("  " + when + " (t=" + Time.time.ToString("0.0") + " s)");
			kCarValues ahead = null;
			foreach (kCarValues c in s.Platoon)
			{
				var skin = c.GetComponentInChildren<MeshRenderer>().sharedMaterial.mainTexture;
				Console.WriteLine("    " + c.name.PadRight(8) + " pk " + c.pfPkmTot.ToString("0.00").PadLeft(7) + " wp " + c.piWPCurr + " speed " + (c.pfDeltaSpeed_ms * kVars.F_ms2Kmh).ToString("0.0").PadLeft(5)
					+ " km/h at " + Rig.V(c.transform.position) + (ahead == null ? "" : " gap " + (ahead.pfPkmTot - c.pfPkmTot).ToString("0.00") + " m (" + Vector3.Distance(ahead.transform.position, c.transform.position).ToString("0.00") + " m straight)")
					+ (skin == null ? "" : " skin " + skin.name));
				ahead = c;
			}
		}

		[Job("platoon")]
		static void Run(Args a)
		{
			string only = a.Str("mode", "");
			foreach (E_MotionType mode in Enum.GetValues(typeof(E_MotionType)))
			{
				if (only != "" && only != mode.ToString()) continue;
				Host.Reset();
				Scene s = Build(a, mode);
				Console.WriteLine("== " + mode + ": kVars.peMotionType " + kVars.peMotionType + ", route " + s.Route.pfPathLength_m.ToString("0.0") + " m over waypoints " + string.Join(",", s.Route.pliMyRoute)
					+ ", springs shown " + s.Springs.gameObject.activeSelf + ", first street event at pk " + kGmParamsCtrlr.pfPk1erStEv);
				Print(s, "spawned");
				Drive(s, a.Float("kmh", 50f), a.Float("drive", 12f));
				Print(s, "after driving at " + a.Float("kmh", 50f) + " km/h");
				Drive(s, 0f, a.Float("brake", 2f));
				Print(s, "braking");
				Drive(s, 0f, a.Float("stop", 10f));
				Print(s, "stopped");
				var line = s.Springs.GetComponentInChildren<LineRenderer>(true);
				if (s.Springs.gameObject.activeSelf) Console.WriteLine("  spring " + line.name + ": " + line.positionCount + " points, stretched to z-scale " + line.transform.localScale.z.ToString("0.00") + " at " + Rig.V(line.transform.position) + ", coil's first points " + Rig.Coil(line.transform));
			}
			Host.Reset();
			Console.WriteLine("mistake: spawner with no target ->");
			Scene none = Build(a, E_MotionType.eDamped, null, false);
			Console.WriteLine("  cars spawned: " + none.Cars.childCount);
		}
	}
}
