// Jobs `hud`, `game`, `day-night` through the race scene the example builds, then the HUD's zone, incident and console rules.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the race scene with its HUD: the race clock, screen zones held or stuck under a pointer,
/// the day-night cycle, incident icons and the console. The Race helper resets the host, builds the
/// scene and starts the race. Tests that must act before the start build the scene themselves. Time
/// advances in 0.05 s frames, so 20 frames make 1 s.
/// </summary>
public class RaceHudTests
{
	static RaceScene.Scene Race(params string[] args)
	{
		Host.Reset();
		RaceScene.Scene s = RaceScene.Build(new Args(args));
		HudJob.StartRace(s);
		return s;
	}

	[Fact]
	public void HudRunsRaceTimeTaximeterAndZones()
	{
		RaceScene.Scene s = Race("level=1");
		Assert.Equal(kVars.E_GameState.eRaceOn, kVars.peGameState);
		Host.Frames(50, 0.05f);
		// 50 frames of 0.05 s are 2.5 s of race time.
		Assert.InRange(kPlayerCtrlr.pkPlayer.fTCurrent_s, 2.4f, 2.6f);
		Assert.Matches(@"^0000 00[12] 01$", s.ui.puitxChrono.text);
		HudJob.Hold(s, HudJob.Zone("TC"));
		// Holding top centre switches to the bottom camera, bottom centre lowers the game buttons
		// to −120, and bottom right hides the second camera.
		Assert.Equal(kVars.E_CamPos.eBottom, kVars.peCamPos);
		HudJob.Hold(s, HudJob.Zone("BC"));
		Assert.Equal(-120f, s.hud["HolderGameBts"].localPosition.y);
		HudJob.Hold(s, HudJob.Zone("BR"));
		Assert.False(s.hud["2ndCamera"].gameObject.activeSelf);
		kPlayerCtrlr.pkPlayer.axRacers[1].iCoins = 42;
		kVars.vEndRace(kVars.E_EndGame.eShowResult);
		Host.Frames(60, 0.05f);
		// After the result, the header is hidden and the reward panel shows the coins, 42,
		// followed by 12, matching the race time checked here.
		Assert.False(s.hud["Header"].gameObject.activeSelf);
		Assert.InRange(kPlayerCtrlr.pkPlayer.fTCurrent_s, 11.9f, 12.1f);   // the race's time stays after the race
		Assert.Equal("42 <> 12", s.ui.poRewardUI.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void GameSavesLevelsBuildsRoadAndNextLevelWraps()
	{
		Host.Reset();
		RaceScene.Scene s = RaceScene.Build(new Args(new[] { "level=3", "driver-level=3", "waypoints=6" }));
		Assert.Equal(kVars.E_CamPos.eDriver, kVars.peCamPos);
		// Building saves the levels under this key, and the route is at least as long as the cars'
		// space plus the space for all street events.
		Assert.True(PlayerPrefs.HasKey("SZ_IhTj"));
		Assert.InRange(s.route.pfPathLength_m, kGmParamsCtrlr.pfCarsSpace + kGmParamsCtrlr.pfStEvsSpaceAll, 1100f);
		Assert.Equal(4f, s.world.slider.maxValue);
		Host.SetKey(KeyCode.Tab, true); Host.SetKey(KeyCode.KeypadEnter, true);
		// Tab with keypad Enter goes to the next level, which wraps past the last one to 0 and
		// builds a new scene in the top view.
		Host.Frames(2, 0.02f);
		Assert.Equal(0, kGmParamsCtrlr.piLevelCurr);
		Assert.NotSame(s, RaceScene.Current);
		Assert.Equal(4, kGmParamsCtrlr.piLevels);   // saved anew, not appended
		Assert.Equal(kVars.E_CamPos.eTop, kVars.peCamPos);
		RaceScene.Current.buttons["EndGame"].onClick.Invoke();
		// EndGame ends the game and stops the scene's sound.
		Assert.Equal(kVars.E_GameState.eGameOver, kVars.peGameState);
		Assert.False(RaceScene.Current.sound.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void DayNightDimsSunAndSwitchesLightsOn()
	{
		Host.Reset();
		RaceScene.Scene s = RaceScene.Build(new Args(new[] { "level=0", "daynight=10", "sun=1" }));
		Host.Frames(50, 0.05f);
		Assert.Equal(0.8f, s.sun.intensity, 3);
		// At intensity 0.8 the lights are still off, and by 0.7 the car lights and every street
		// light are on.
		Assert.False(s.carLights.gameObject.activeSelf);
		Host.Frames(20, 0.05f);
		Assert.Equal(0.7f, s.sun.intensity, 3);
		Assert.True(s.carLights.gameObject.activeSelf && s.streetLights.All(t => t.gameObject.activeSelf));
		// The camera's background takes the sun's colour.
		Assert.Equal(s.sun.color, s.cam.backgroundColor);
	}

	[Fact]
	public void ZoneActionsShareOneLockAndZoomNeedsRaceOutsideTopView()
	{
		Host.Reset();
		RaceScene.Scene s = RaceScene.Build(new Args(new[] { "level=0" }));
		RaceScene.Stick(s, HudJob.Zone("ML"));
		Host.Frames(20, 0.05f);
		// Before the race, and after the start before the top-centre hold, the left-middle zone
		// leaves the size at 5.
		Assert.Equal(5f, s.cam.orthographicSize);
		HudJob.StartRace(s);
		Host.Frames(20, 0.05f);
		Assert.Equal(5f, s.cam.orthographicSize);
		HudJob.Hold(s, HudJob.Zone("TC"));
		RaceScene.Stick(s, HudJob.Zone("ML"));
		Host.Frames(20, 0.05f);
		// In the bottom view the size grows from 15 by 0.7 per second over 19 of the 20 frames.
		Assert.Equal(15f + 19 * 0.7f * 0.05f, s.cam.orthographicSize, 3);
		Assert.Equal(50f, s.cam.fieldOfView);
		Assert.True(s.hud["WP"].gameObject.activeSelf);
		RaceScene.Stick(s, HudJob.Zone("TR"));
		Host.Frames(20, 0.05f);
		RaceScene.Stick(s, HudJob.Zone("BL"));
		Host.Frames(20, 0.05f);
		Assert.Equal(E_MotionType.eDamped, kVars.peMotionType);
		Assert.False(kVars.pbModeTL);
		Host.Frames(10, 0.05f);
		// BL sets damped motion and clears mode TL, which is back on 10 frames later.
		Assert.True(kVars.pbModeTL);
		RaceScene.Stick(s, null);
		Host.Frames(2, 0.05f);
		// Once the pointer is gone, WP is hidden.
		Assert.False(s.hud["WP"].gameObject.activeSelf);
	}

	[Fact]
	public void IncidentsShowOnHudAndACollisionKeepsThePlayerOutOfTheRace()
	{
		RaceScene.Scene s = Race("level=0");
		Host.Frames(100, 0.05f);
		kVars.vSetIncident(kVars.E_TrfIncident.eAgent, true, "Player");
		// An agent incident shows only the speed-limit icon and writes its name to the console.
		Assert.Equal("SpLimit", RaceScene.Shown(s, "SpLimit", "Collision", "InRace"));
		Assert.EndsWith("eAgent: Player|", HudJob.ConsoleText(s));
		kVars.vSetIncident(kVars.E_TrfIncident.eWarning, true, string.Empty);
		Assert.Equal("SpLimit Warning", RaceScene.Shown(s, "SpLimit", "Warning", "InRace"));
		Host.Collide("OnCollisionEnter", s.player, Host.MakeCollision(new GameObject("Bus") { tag = kVars.SZ_tgBody }.AddComponent<BoxCollider>(), Vector3.forward));
		kVars.vSetIncident(kVars.E_TrfIncident.eCollision, false, string.Empty);
		// A collision cleared with false hides the Collision icon and shows InRace.
		Assert.Equal("InRace", RaceScene.Shown(s, "Collision", "InRace"));
		kVars.vResetValues();
		Assert.True(kVars.pxTrfInc.bInRace);
		// vResetValues puts the player back in the race and hides the incident icons.
		Assert.Equal("", RaceScene.Shown(s, "SpLimit", "Collision", "Warning"));
	}

	[Fact]
	public void ConsoleDropsEmptyAndRepeatedMessagesKeepsEightLinesAndHides()
	{
		RaceScene.Scene s = Race("level=0", "console=Hello");
		foreach (string m in new[] { "a", "a", "", "b", "c", "d", "e", "f", "g" }) kVars.vShowConsoleMsg(m);
		// The repeated "a" and the empty message are dropped, which leaves eight lines: the first
		// line and a to g.
		Assert.Equal("Curved World 4Y!!!|a|b|c|d|e|f|g|", HudJob.ConsoleText(s));
		Assert.True(s.hud["Console"].gameObject.activeSelf);
		Host.Frames(81, 0.05f);
		// 81 frames, just over 4 s, hide the console.
		Assert.False(s.hud["Console"].gameObject.activeSelf);
	}
}
