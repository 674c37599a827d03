// Job `traffic-jam`: scpTrafficJamCtrl watching the platoon (scpWPSpawner's followers) for a stopped car.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class TrafficJamJob
	{
		public sealed class Scene
		{
			public PlatoonJob.Scene Platoon;
			public scpTrafficJamCtrl Ctrl;
			public Image Led;
			public scpSmoothLookAt Cam2;
		}

		// The HUD's jam control with its LED and the second camera, the player's saved coins, then the platoon scene.
		public static Scene Build(Args a)
		{
			var s = new Scene();
			// vStart comes first so that pkPlayer and its racer records exist before the coins are
			// written into racer 0.
			kPlayerCtrlr.vStart();
			// Print reads the coins of racer piLevelCurr, so it shows this value only while the
			// current level index is 0.
			kPlayerCtrlr.pkPlayer.axRacers[0].iCoins = a.Int("coins", 30);
			kVars.pxTrfInc.bInRace = true;
			// The HUD is created inactive so the inspector fields below are in place before its
			// components wake up on SetActive(true).
			GameObject hud = Host.Inactive("HUD");
			s.Ctrl = hud.AddComponent<scpTrafficJamCtrl>();
			Inspector.Set(s.Ctrl, "guiimLED", s.Led = Rig.Child(hud.transform, "LED", Vector3.zero).AddComponent<Image>());
			GameObject cam = Host.Inactive("Cam2");
			cam.AddComponent<Camera>();
			// Inspector.Set hands back the component, so the look-at script is stored and wired in
			// one step.
			s.Cam2 = Inspector.Set(cam.AddComponent<scpSmoothLookAt>(), "gv3Offset", new Vector3(0f, 6f, -10f));
			cam.SetActive(true);
			Inspector.Set(s.Ctrl, "gsc2ndCam", s.Cam2);
			Inspector.Set(s.Ctrl, "gfFrq_s", a.Float("every", 1f));
			hud.SetActive(true);
			// An unknown mode name falls back to eCar instead of failing.
			s.Platoon = PlatoonJob.Build(a, Enum.TryParse(a.Str("mode", "eCar"), out E_MotionType m) ? m : E_MotionType.eCar);
			return s;
		}

		static void Print(Scene s, string when)
		{
			var target = Inspector.Get<Transform>(s.Cam2, "gtTarget");
			Console.WriteLine("  " + when + " (t=" + Time.time.ToString("0.0") + " s): LED " + (s.Led.gameObject.activeSelf ? "on" : "off")
				+ ", watched " + (kVars.plkCarValues == null ? "-" : string.Join(",", kVars.plkCarValues.Select(c => c.name + "@" + (c.pfDeltaSpeed_ms * kVars.F_ms2Kmh).ToString("0.0"))))
				+ ", platoon started " + Inspector.Get<bool>(s.Ctrl, "gbPlatoonStarted") + ", 2nd cam " + (target == null ? "off" : "on " + target.name + " at " + Rig.V(s.Cam2.transform.position))
				+ ", jam " + kVars.pxTrfInc.bTrfJam + ", in race " + kVars.pxTrfInc.bInRace + ", coins " + kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins);
		}

		[Job("traffic-jam")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			float kmh = a.Float("kmh", 40f);
			Print(s, "spawned");
			PlatoonJob.Drive(s.Platoon, kmh, 9f);
			Print(s, "control started, driving at " + kmh + " km/h");
			PlatoonJob.Drive(s.Platoon, kmh, a.Float("drive", 4f));
			Print(s, "driving");
			PlatoonJob.Drive(s.Platoon, 0f, a.Float("stop", 12f));
			Print(s, "leader stopped");
			PlatoonJob.Drive(s.Platoon, kmh, a.Float("again", 6f));
			Print(s, "leader drives again");

			Host.Reset();
			Console.WriteLine("mistake: no cars to watch (cars=0) ->");
			// The second run gets only cars=0, so every other value takes its default, while kmh
			// keeps the value read for the first run.
			s = Build(new Args(new[] { "cars=0" }));
			PlatoonJob.Drive(s.Platoon, kmh, 12f);
			Print(s, "after 12 s");
		}
	}
}
