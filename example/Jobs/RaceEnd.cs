// Job `race-end`: kVars ending the race in each E_EndGame mode, resetting and reloading the game, incidents, showing/hiding objects and its small helpers.
using System;
using System.Linq;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public static class RaceEndJob
	{
		// HUD and player's car on the route, scenes 0 (Main) and 1 (Garage) registered, the race on.
		public static StreetScene Build(Args a)
		{
			StreetScene.Level(a);
			var s = new StreetScene { ui = StreetScene.Hud(), route = StreetScene.Route() };
			s.Player(a);
			s.route.vCreateRouteLength(300f);
			Host.RegisterScene("Main", () => StreetScene.Obj("MainRoot"));
			Host.RegisterScene("Garage", () => StreetScene.Obj("GarageRoot"));
			// Two 60 Hz frames let the registered scenes and the player start before s.Start()
			// begins the race. The 30 frames after it (0.5 s) let the race run first.
			Host.Frames(2, 1f / 60f);
			s.Start();
			Host.Frames(30, 1f / 60f);
			return s;
		}
		/// <summary>
		/// The check on ui == null reports "gone" once the HUD is destroyed, for example by a scene
		/// load; otherwise it reports whether Wait/Spinner is active in the hierarchy.
		/// </summary>
		static string Wait(StreetScene s) { return s.ui == null ? "gone" : s.ui.transform.Find("Wait/Spinner").gameObject.activeInHierarchy ? "shown" : "hidden"; }

		[Job("race-end")]
		static void Run(Args a)
		{
			foreach (kVars.E_EndGame mode in Enum.GetValues(typeof(kVars.E_EndGame)))
			{
				// Each mode gets a fresh Host.Reset and a new scene, so a scene load or quit from
				// one ending does not carry into the next.
				Host.Reset();
				StreetScene s = Build(a);
				kVars.vEndRace(mode);
				Host.Step(1f / 60f);
				// This state is taken one frame after vEndRace, before the wait.
				string now = "car driving " + s.drive.enabled + ", car values on " + s.car.enabled + ", wait " + Wait(s);
				// The "wait" argument, 2.6 s by default, becomes 156 frames at 1/60 s.
				Host.Frames(Mathf.RoundToInt(a.Float("wait", 2.6f) * 60f), 1f / 60f);
				Console.WriteLine("vEndRace(" + mode + "): at once " + now + "; after " + Time.time.ToString("0.00") + " s scene " + SceneManager.GetActiveScene().name + " (" + SceneManager.GetActiveScene().buildIndex + ")"
					+ ", quitting " + Host.QuitAsked + ", state " + kVars.peGameState + ", result shown " + (s.ui != null && s.ui.poRewardUI.activeSelf) + ", wait " + Wait(s));
			}

			Host.Reset();
			StreetScene r = Build(a);
			// Every incident is set in turn on the same scene, so the flags printed after each one
			// show what has built up so far.
			foreach (kVars.E_TrfIncident inc in Enum.GetValues(typeof(kVars.E_TrfIncident)))
			{
				kVars.vSetIncident(inc, true, a.Str("who", "Agent 7"));
				Console.WriteLine("vSetIncident(" + inc + ", true): in race " + kVars.pxTrfInc.bInRace + ", speed " + kVars.pxTrfInc.bSpLimit + ", accident " + kVars.pxTrfInc.bAccident + ", springs " + kVars.pxTrfInc.bSprModeUsed
					+ ", jam " + kVars.pxTrfInc.bTrfJam + ", warning " + kVars.pxTrfInc.bWarning + ", out of time " + kVars.pxTrfInc.bOutTime);
			}
			// Only the collision is cleared; the other incidents stay set until vResetGame.
			kVars.vSetIncident(kVars.E_TrfIncident.eCollision, false, string.Empty);
			Console.WriteLine("collision cleared: in race " + kVars.pxTrfInc.bInRace + "; HUD " + StreetScene.Incidents(r.ui));
			kVars.vResetGame();
			Console.WriteLine("vResetGame: state " + kVars.peGameState + ", in race " + kVars.pxTrfInc.bInRace + ", motion " + kVars.peMotionType + ", replay list " + kVars.plkCarValues.Count + "; HUD " + StreetScene.Incidents(r.ui));
			kVars.vShowConsoleMsg(a.Str("msg", "Lap 2"));
			Transform wait = kVars.tGetChildTag(r.ui.transform, kVars.SZ_tgWait);
			kVars.vSwapActive(wait);
			string swapped = wait.gameObject.activeSelf.ToString();
			kVars.vSetActive(wait.gameObject, true);
			// The cast picks the GameObject overload for a null argument.
			kVars.vSetActive((GameObject)null, true);
			Console.WriteLine("tGetChildTag(" + kVars.SZ_tgWait + ") = " + wait.name + ", vSwapActive -> active " + swapped + ", vSetActive(true) -> " + wait.gameObject.activeSelf + ", next state after eGameOver " + kVars.eGetNextValue(kVars.E_GameState.eGameOver));
			// The time is parsed with the invariant culture, so "3725.4" reads the same under any
			// locale. The second call gets t % 3600, which is 125.4 by default.
			double t = double.Parse(a.Str("time", "3725.4"), System.Globalization.CultureInfo.InvariantCulture);
			Console.WriteLine("szFormatCrono(" + t + ") = " + kVars.szFormatCrono(t) + ", szFormatCrono(" + (t % 3600).ToString("0.0") + ") = " + kVars.szFormatCrono(t % 3600));
			Console.WriteLine("iMutlta2Id: " + string.Join(", ", Enum.GetValues(typeof(kVars.E_Multas)).Cast<kVars.E_Multas>().Select(m => m + "=" + kVars.iMutlta2Id(m))));
			float from = a.Float("from", 10f), to = a.Float("to", 3f), step = a.Float("step", 2f);
			string path = from.ToString();
			// The 50-step cap ends the loop if v never equals "to" exactly.
			for (float v = from, i = 0; v != to && i < 50; i++) path += " " + (v = kVars.fSmooth(v, to, step));
			int n = a.Int("n", 7);
			Console.WriteLine("fSmooth " + from + " -> " + to + " by " + step + ": " + path + "; bIsPar(" + n + ") = " + kVars.bIsPar(n) + ", bIsPar(" + (n + 1) + ") = " + kVars.bIsPar(n + 1));
			kVars.vReloadLevel();
			// One frame lets the reload finish: MainRoot is rebuilt and the old HUD object is
			// destroyed, so r.ui compares equal to null.
			Host.Step(1f / 60f);
			Console.WriteLine("vReloadLevel: scene " + SceneManager.GetActiveScene().name + ", rebuilt " + (GameObject.Find("MainRoot") != null) + ", old HUD gone " + (r.ui == null));

			Console.WriteLine("mistake: vEndRace(eShowResult) before any game reset, with no HUD or cars ->");
			Host.Reset();
			// After the reset no HUD or cars exist, and plkCarValues is null. The 130 frames
			// (about 2.2 s) cover what vEndRace starts.
			kVars.plkCarValues = null;
			kVars.vEndRace(kVars.E_EndGame.eShowResult);
			Host.Frames(130, 1f / 60f);
		}
	}
}
