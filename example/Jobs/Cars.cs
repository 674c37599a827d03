// Jobs `player-car` (scpWPCarJoystickCtrl along a scpWPRoute, speed from the HUD slider) and `joystick-car`
// (scpCarJoystickCtrl along the scpPath, speed from the on-screen UIJoystick); both cars carry scnDmpFctFllwr and scpCarAnimatorCtr.
using System;
using System.Linq;
using ElroTor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	public static class CarsJob
	{
		// An inactive car with its body and wheel animators and the controller T (which brings its scnDmpFctFllwr).
		public static T NewCar<T>(string name, Vector3 at, float acel, float brake) where T : MonoBehaviour
		{
			GameObject go = Host.Inactive(name);
			go.transform.position = at;
			var anim = go.AddComponent<scpCarAnimatorCtr>();
			Animator[] parts = new[] { "Body", "WheelL", "WheelR" }.Select(n => Host.Inactive(name + n, go.transform).AddComponent<Animator>()).ToArray();
			Inspector.Set(anim, "gbAnimBody", true);
			Inspector.Set(anim, "gscAnimBody", parts[0]);
			Inspector.Set(anim, "gascAnimWheels", parts.Skip(1).ToArray());
			T ctrl = go.AddComponent<T>();
			Inspector.Set(go.GetComponent<scnDmpFctFllwr>(), "gscAnimator", anim);
			Inspector.Set(ctrl, "gscAnimator", anim);
			Inspector.Set(ctrl, "gfAcel_ms", acel);
			Inspector.Set(ctrl, "gfBrake_ms", brake);
			return ctrl;
		}

		// The scene: the default route, the HUD speed slider (km/h) and the player car at the route's first point.
		public static scpWPCarJoystickCtrl BuildPlayer(Args a, out Slider slider)
		{
			scpWPRoute route = RouteJob.Build(a);
			slider = new GameObject("HUD").AddComponent<Canvas>().gameObject.AddComponent<Slider>();
			slider.maxValue = a.Float("slider-max", 160f);
			var car = NewCar<scpWPCarJoystickCtrl>("PlayerCar", route.v3GetWPPos(0), a.Float("acel", 1f), a.Float("brake", 2f));
			car.GetComponent<scnDmpFctFllwr>().pscRoute = route;
			Inspector.Set(car, "gscSpSlider_Kmh", slider);
			car.gameObject.SetActive(true);
			return car;
		}

		// Runs phases "value:seconds,..." frame by frame: set(value) at each phase's start, a line every `every` seconds.
		static void Drive(Args a, string def, Action<float> set, Func<string> show)
		{
			float dt = a.Float("dt", 0.05f), every = a.Float("every", 2f), next = 0f;
			foreach (string[] ph in a.Str("drive", def).Split(',').Select(p => p.Split(':')))
			{
				set(float.Parse(ph[0]));
				for (float end = Time.time + float.Parse(ph[1]) - dt / 2; Time.time < end;)
				{
					Host.Step(dt);
					if (Time.time >= next - dt / 2) { Console.WriteLine("  t=" + Time.time.ToString("0.0") + " " + ph[0] + ": " + show()); next += every; }
				}
			}
		}

		[Job("player-car")]
		static void RunPlayer(Args a)
		{
			scpWPCarJoystickCtrl car = BuildPlayer(a, out Slider slider);
			scnDmpFctFllwr f = car.pscSFFr;
			Host.Step(a.Float("dt", 0.05f));
			Console.WriteLine("player car on route " + string.Join(",", f.pscRoute.pliMyRoute) + " (" + f.pscRoute.pfPathLength_m + " m), looking at " + f.pv3LookingTo + ", recommended " + f.pfSpRecomended_ms.ToString("0.00") + " m/s");
			Console.WriteLine("slider km/h: wanted m/s, speed m/s, metres run, route point (id), m into segment, position");
			Drive(a, "60:14,150:4,0:8", v => slider.value = v, () => f.pfSpWanted_ms.ToString("0.00") + ", " + f.pfDeltaSpeed_ms.ToString("0.00") + ", " + f.pfPkmTot.ToString("0.0")
				+ ", " + f.piWPCurr + " (" + f.piWPCurrId + "), " + f.pfPkmPar.ToString("0.0") + ", " + car.transform.position);
			Console.WriteLine("mistake: the car switched off (pbActive false) while the slider says " + a.Float("kmh", 90f) + " km/h ->");
			car.pbActive = false;
			slider.value = a.Float("kmh", 90f);
			Vector3 before = car.transform.position;
			Host.Frames(40, 0.05f);
			Console.WriteLine("  after 2 s: moved " + Vector3.Distance(before, car.transform.position) + " m, speed kept at " + f.pfDeltaSpeed_ms.ToString("0.00") + " m/s");
		}

		// The scene: the default path, an overlay canvas with the joystick (its stick a child) and the event system, and the free car.
		public static scpCarJoystickCtrl BuildFree(Args a, out UIJoystick joystick)
		{
			scpPath path = RouteJob.BuildPath(a);
			new GameObject("EventSystem").AddComponent<EventSystem>();
			GameObject pad = new GameObject("Joystick");
			pad.transform.SetParent(new GameObject("Controls").AddComponent<Canvas>().transform, false);
			pad.AddComponent<RectTransform>().sizeDelta = Vector2.one * a.Float("pad", 200f);
			pad.transform.position = new Vector3(150f, 150f, 0f);
			joystick = pad.AddComponent<UIJoystick>();
			joystick.stick = new GameObject("Stick").transform;
			joystick.stick.SetParent(pad.transform, false);
			var car = NewCar<scpCarJoystickCtrl>("FreeCar", path.v3GetWPPos(0), a.Float("acel", 0.1f), a.Float("brake", 0.1f));
			Inspector.Set(car, "gfSpeedCft", a.Float("cft", 30f));
			Inspector.Set(car, "gscJoystick", joystick);
			car.pscPath = path;
			car.gameObject.SetActive(true);
			return car;
		}

		// A finger on the joystick: dragged `share` of its radius (half the pad) up (negative: down); 0 lifts it.
		public static void Push(UIJoystick joystick, float share)
		{
			var e = new PointerEventData(EventSystem.current) { position = new Vector2(150f, 150f + share * ((RectTransform)joystick.transform).sizeDelta.y * 0.5f) };
			if (share == 0f) joystick.OnPointerUp(e); else joystick.OnDrag(e);
		}

		[Job("joystick-car")]
		static void RunFree(Args a)
		{
			scpCarJoystickCtrl car = BuildFree(a, out UIJoystick joystick);
			scnDmpFctFllwr f = car.GetComponent<scnDmpFctFllwr>();
			Host.Step(a.Float("dt", 0.05f));
			Console.WriteLine("free car on a path of " + car.pscPath.plv2WPDsts.Last().y + " m; stick share: stick vertical, speed m/s, distance, path point, into segment, follower's point, position");
			Drive(a, "1:8,0:4,-0.5:3", v => Push(joystick, v), () => joystick.vertical.ToString("0.00") + ", " + car.pfDeltaSpeed_ms.ToString("0.00") + ", " + car.pfPkmTot.ToString("0.0")
				+ ", " + car.piWPCurr + ", " + car.pfPkmPar.ToString("0.0") + ", " + f.piWPCurr + ", " + car.transform.position);
			Console.WriteLine("mistake: the stick held fully back to reverse ->");
			Push(joystick, -1f);
			Host.Frames(200, 0.05f);
			Console.WriteLine("  after 10 s: stick " + joystick.vertical + ", speed " + car.pfDeltaSpeed_ms.ToString("0.00") + " m/s (the car stops, never reverses), distance " + car.pfPkmTot.ToString("0.0"));
		}
	}
}
