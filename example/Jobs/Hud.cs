// Job `hud`: scpUIManager in the race scene: race start, taximeter, joystick zones (buildings, camera, springs, zoom, traffic-light
// mode, buttons slide, second camera), incidents, console messages, menu buttons, sound and music toggles, links, game over UI.
using System;
using System.Linq;
using calraNix;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Drives the race HUD of the scene built by RaceScene.Build on a chosen platform. The race
	/// starts once the throttle is moved; the joystick is then held in each named zone, and camera,
	/// motion, button position and shown panels are printed after each. A collision with a
	/// body-tagged collider, a run of console messages, each menu button and a score add follow.
	/// Last, the race ends with the result shown, and the reward panel is closed.
	/// </summary>
	public static class HudJob
	{
		/// <summary>
		/// Incident marks whose shown state is printed after each zone and after the collision.
		/// </summary>
		static readonly string[] Marks = { "SpLimit", "Collision", "SprModeUsed", "TrfJam", "Warning", "OutTime", "InRace" };

		public static Vector2 Zone(string zone)
		{
			// Row T/M/B then column L/C/R map to ±0.7 or 0 per axis: TL gives (-0.7, 0.7), MC (0,
			// 0), BR (0.7, -0.7). Case is ignored; anything else, such as XX, gives NaN, which Run
			// tests to skip it.
			string z = zone.ToUpperInvariant();
			if (z.Length != 2 || "TMB".IndexOf(z[0]) < 0 || "LCR".IndexOf(z[1]) < 0) return new Vector2(float.NaN, float.NaN);
			return new Vector2(("LCR".IndexOf(z[1]) - 1) * 0.7f, (1 - "TMB".IndexOf(z[0])) * 0.7f);
		}

		// Holds the stick in a zone for a moment, lifts it and waits out the 2 s lock.
		public static void Hold(RaceScene.Scene s, Vector2 at, float seconds = 0.3f)
		{
			RaceScene.Stick(s, at);
			// The hold is truncated to whole 0.05 s frames, never fewer than one.
			Host.Frames(Mathf.Max(1, (int)(seconds / 0.05f)), 0.05f);
			RaceScene.Stick(s, null);
			// 44 frames of 0.05 s are 2.2 s.
			Host.Frames(44, 0.05f);
		}

		public static void StartRace(RaceScene.Scene s)
		{
			// After 1.5 s the throttle goes to half; stepping stops at eRaceOn or once Time.time
			// reaches 30 s, so a race that never starts still ends the loop.
			Host.Frames(30, 0.05f);
			s.throttle.value = 0.5f;
			while (kVars.peGameState != kVars.E_GameState.eRaceOn && Time.time < 30f) Host.Step(0.05f);
		}

		static string State(RaceScene.Scene s)
		{
			// Buttons y is HolderGameBts' local y; buildings y is the left building row's height.
			return $"cam {kVars.peCamPos} ortho {s.cam.orthographic} size {s.cam.orthographicSize:0.##} fov {s.cam.fieldOfView:0.##}, motion {kVars.peMotionType}, TL mode {kVars.pbModeTL}, buttons y {s.hud["HolderGameBts"].localPosition.y}"
				+ $", shown: [{RaceScene.Shown(s, "WP", "Springs", "2ndCamera", "Header", "CharacterSelectBtn", "Console", "Settings")}], buildings y {s.world.rows[0].position.y:0.#}";
		}

		/// <summary>
		/// Includes inactive Text children; line breaks become | so the text fits one output line.
		/// </summary>
		public static string ConsoleText(RaceScene.Scene s) { return s.hud["Console"].GetComponentInChildren<UnityEngine.UI.Text>(true).text.Replace("\n", "|"); }

		[Job("hud")]
		static void Run(Args a)
		{
			RaceScene.Scene s = RaceScene.Build(a);
			// An unknown platform name falls back to LinuxPlayer, not to the Android default.
			Host.SetPlatform(Enum.TryParse(a.Str("platform", "Android"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer);
			Console.WriteLine($"start: chrono \"{s.ui.puitxChrono.text}\", score shown {s.ui.puitxScore.gameObject.activeSelf}, {State(s)}");
			StartRace(s);
			Console.WriteLine($"t={Time.time:0.00} throttle moved, race on; console \"{ConsoleText(s)}\"");
			Host.Frames(60, 0.05f);
			Console.WriteLine($"t={Time.time:0.00} chrono (coins secs level) \"{s.ui.puitxChrono.text}\", race time {kPlayerCtrlr.pkPlayer.fTCurrent_s:0.00} s");

			foreach (string zone in a.Str("zones", "TL,TC,TR,ML,MC,BL,BC,BR,XX").Split(','))
			{
				Vector2 at = Zone(zone);
				if (float.IsNaN(at.x)) { Console.WriteLine($"zone {zone}: unknown (zones are T/M/B + L/C/R)"); continue; }
				// Only ML and MR, compared as given after the Zone check, use zoom-hold (1 s
				// default); every other zone is held 0.3 s, so a lowercase ml gets 0.3 s.
				Hold(s, at, zone == "ML" || zone == "MR" ? a.Float("zoom-hold", 1f) : 0.3f);
				Console.WriteLine($"zone {zone} (stick {at}): {State(s)}; incidents [{RaceScene.Shown(s, Marks)}]");
			}

			Collider other = new GameObject("Truck") { tag = kVars.SZ_tgBody }.AddComponent<BoxCollider>();
			// The collision reaches the player's OnCollisionEnter through the host, not through
			// physics.
			Host.Collide("OnCollisionEnter", s.player, Host.MakeCollision(other, Vector3.forward * 5f));
			Console.WriteLine($"collision with {other.name}: incidents [{RaceScene.Shown(s, Marks)}]");

			// The defaults repeat one message and hold an empty entry between the two commas; each
			// is shown, then stepped once before reading.
			foreach (string msg in a.Str("messages", "Lane 2 closed,Lane 2 closed,,Fuel low").Split(','))
			{
				kVars.vShowConsoleMsg(msg);
				Host.Step(0.05f);
				Console.WriteLine($"console message \"{msg}\"{(msg == "" ? " (mistake: empty)" : "")}: shown {s.hud["Console"].gameObject.activeSelf}, text \"{ConsoleText(s)}\"");
			}
			// 90 frames of 0.05 s are the 4.5 s printed.
			Host.Frames(90, 0.05f);
			Console.WriteLine($"4.5 s later console shown {s.hud["Console"].gameObject.activeSelf}");

			// Each button is clicked once in this order with a step after it, so Sound and Music
			// are each toggled once before the print.
			foreach (string b in new[] { "Settings", "Click", "Sound", "Music", "CameraMode", "Rate", "Facebook", "Twitter" })
			{
				s.buttons[b].onClick.Invoke();
				Host.Step(0.05f);
			}
			AudioSource src = s.sound.GetComponent<AudioSource>();
			Console.WriteLine($"buttons: settings shown {s.hud["Settings"].gameObject.activeSelf}, muted {s.sound.bIsMuted()} (source mute {src.mute}), music off {s.sound.bIsMusicOff()} (playing {src.isPlaying})"
				+ $", sounds [{string.Join(",", Host.PlayedSounds.Select(p => p.clip.name + "@" + p.volume))}], orthographic {s.cam.orthographic}, URLs [{string.Join(", ", Host.OpenedUrls)}]");
			s.score.vAddScore(a.Int("points", 50));
			Console.WriteLine($"score +{a.Int("points", 50)}: score animator state {Host.AnimatorState(s.ui.puitxScore.GetComponent<Animator>())}");

			// Setting the current level's coins first gives the reward text a known value.
			kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins = a.Int("coins", 120);
			kVars.vEndRace(kVars.E_EndGame.eShowResult);
			// 70 frames of 0.05 s, 3.5 s, before the end-of-race UI is read.
			Host.Frames(70, 0.05f);
			Console.WriteLine($"race ended (result): state {kVars.peGameState}, header shown {s.hud["Header"].gameObject.activeSelf}, game buttons shown {s.hud["HolderGameBts"].gameObject.activeSelf}"
				+ $", reward panel shown {s.ui.poRewardUI.activeSelf}: \"{s.ui.poRewardUI.GetComponentInChildren<UnityEngine.UI.Text>().text}\" (coins <> secs), race time {kPlayerCtrlr.pkPlayer.fTCurrent_s:0.00} s");
			s.buttons["CloseReward"].onClick.Invoke();
			Console.WriteLine($"button CloseReward: reward panel shown {s.ui.poRewardUI.activeSelf}");
		}
	}
}
