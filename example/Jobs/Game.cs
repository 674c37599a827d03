// Jobs `game` (scpGameManager: setup, world skinned, levels saved, road created, next level, restart, game over) and `day-night`
// (scpCicleDN started by the game manager with the level's cycle length: sun, sky and lights over time), in the race scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// Two jobs run in the race scene built by RaceScene.Build. GameJob reports level, state, world
	/// colours, music, the road length asked for against the built route, and the spawner's fields.
	/// It then drives level changes with the Tab plus KeypadEnter chord and presses Restart,
	/// EndGame, Exit and Garage, re-reading RaceScene.Current after each since a reload replaces
	/// the scene. DayNightJob samples sun, sky and lights once a second over two cycles of the
	/// current level, then rebuilds with a day-night argument of 0 and samples once more.
	/// </summary>
	public static class GameJob
	{
		static string Report(RaceScene.Scene s)
		{
			kGameParams lv = kGmParamsCtrlr.kCurr();
			AudioSource music = s.sound.GetComponent<AudioSource>();
			// Road asked is the cars space plus all street events' space from kGmParamsCtrlr,
			// printed beside the route's real length and waypoint count; spawner values are read
			// by field name through Get.
			return $"  level {kGmParamsCtrlr.piLevelCurr} (state {kVars.peGameState}), levels saved {PlayerPrefs.HasKey("SZ_IhTj")} ({kGmParamsCtrlr.piLevels} in list)\n"
				+ $"  world: sky {s.cam.backgroundColor}, sun {s.sun.color}, music {music.clip?.name} playing {music.isPlaying}\n"
				+ $"  road asked {kGmParamsCtrlr.pfCarsSpace + kGmParamsCtrlr.pfStEvsSpaceAll} m ({lv.iNCars} cars x {lv.fCarOffset} m, {lv.iNStEvents} events): route {s.route.pfPathLength_m:0.#} m over {s.route.pliMyRoute.Count} waypoints\n"
				+ $"  spawner: {s.spawner.Get("giNObjs")} cars, offset {s.spawner.Get("gfCarOffset")}, elasticity {s.spawner.Get("gfSprElasticity")}, {s.spawner.Get("geMotType")}; curve slider {s.world.slider.minValue}..{s.world.slider.maxValue} at {s.world.slider.value}; camera {kVars.peCamPos} fov {s.cam.fieldOfView}";
		}

		[Job("game")]
		static void Run(Args a)
		{
			RaceScene.Build(a);
			Console.WriteLine("after setup:\n" + Report(RaceScene.Current));
			for (int i = 0; i < a.Int("next", 2); i++)
			{
				// Both keys are held down for exactly one 0.02 s step, then released, and two more
				// frames pass before reporting.
				Host.SetKey(KeyCode.Tab, true); Host.SetKey(KeyCode.KeypadEnter, true);
				Host.Step(0.02f);
				Host.SetKey(KeyCode.Tab, false); Host.SetKey(KeyCode.KeypadEnter, false);
				Host.Frames(2, 0.02f);
				Console.WriteLine("Tab + KeypadEnter (next level, scene reloaded):\n" + Report(RaceScene.Current));
			}
			// Buttons are looked up on RaceScene.Current each time, not on a stored scene, because
			// earlier reloads replaced it.
			RaceScene.Current.buttons["Restart"].onClick.Invoke();
			Host.Frames(2, 0.02f);
			Console.WriteLine("button Restart (same level, scene reloaded):\n" + Report(RaceScene.Current));
			RaceScene.Current.buttons["EndGame"].onClick.Invoke();
			Console.WriteLine($"button EndGame: state {kVars.peGameState}, music playing {RaceScene.Current.sound.GetComponent<AudioSource>().isPlaying}");
			RaceScene.Current.buttons["Exit"].onClick.Invoke();
			// 110 frames of 0.02 s make the 2.2 s the print reports before checking the quit
			// request.
			Host.Frames(110, 0.02f);
			Console.WriteLine($"button Exit: 2.2 s later application quitting {Host.QuitAsked}");
			RaceScene.Current.buttons["Garage"].onClick.Invoke();
			// The same 2.2 s wait, then the active scene's name and build index and whether a
			// GarageRoot object exists.
			Host.Frames(110, 0.02f);
			Console.WriteLine($"button Garage: 2.2 s later scene {SceneManager.GetActiveScene().name} (index {SceneManager.GetActiveScene().buildIndex}), garage built {GameObject.Find("GarageRoot") != null}");
		}
	}

	public static class DayNightJob
	{
		static string Lights(RaceScene.Scene s)
		{
			// Street lights are listed in order, each by its own active flag; car lights by their
			// object's active flag.
			return $"sun {s.sun.intensity:0.00} colour {s.sun.color}, sky {s.cam.backgroundColor}, car lights {(s.carLights.gameObject.activeSelf ? "on" : "off")}, street lights {string.Join(",", s.streetLights.Select(t => t.gameObject.activeSelf ? "on" : "off"))}";
		}

		[Job("day-night")]
		static void Run(Args a)
		{
			RaceScene.Scene s = RaceScene.Build(a);
			// Read after Build, so it is the cycle of the level chosen there.
			float cycle = kGmParamsCtrlr.kCurr().fCicleDayNight_s;
			Console.WriteLine($"level {kGmParamsCtrlr.piLevelCurr}: cycle {cycle} s each way; icon shown {GameObject.Find("StEvImage") != null}, off-screen arrow targets "
				+ string.Join(",", Host.OffScreenTargets(UnityEngine.Object.FindObjectOfType<Greyman.OffScreenIndicator>()).Select(t => t.Key.name + "#" + t.Value)));
			Host.Frames(10, 0.05f);
			// One line per second (20 frames of 0.05 s) across two cycles plus one: with a 60 s
			// cycle t runs 0 to 121, 122 lines.
			for (int t = 0; t <= 2 * cycle + 1; t++)
			{
				Console.WriteLine($"  t={Time.time:0.0} {Lights(s)}");
				Host.Frames(20, 0.05f);
			}
			Console.WriteLine("mistake: a level with a cycle of 0 s -> no change");
			// Reset clears the first scene; the rebuild gets only daynight=0, and 60 frames of
			// 0.05 s then give 3 s.
			Host.Reset();
			s = RaceScene.Build(new Args(new[] { "daynight=0" }));
			Host.Frames(60, 0.05f);
			Console.WriteLine($"  t={Time.time:0.0} {Lights(s)}");
		}
	}
}
