// Jobs `street-events`, `evaluate`, `tachometer`, `race-end`: the race scene the example builds, driven and judged.
using System;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the street race scene through its events and checks event phases, fines and photos, the
/// time limit, the tachometer, fuel and each way a race can end. The Race helper resets the host,
/// builds the street scene from arguments and starts it. Pass runs one event at a chosen speed and
/// time and returns the coin change together with the photo's icon. kVars holds static race state
/// such as game state, incidents and camera mode, so each test resets the host before it builds.
/// </summary>
public class RaceTests
{
	static StreetScene Race(params string[] args) { Host.Reset(); StreetScene s = StreetScene.Build(new Args(args)); s.Start(); return s; }
	// Coins won or lost and the photo's fine icon (null: no photo) for one pass of event `type`.
	static (int coins, string photo) Pass(StreetScene s, kVars.E_StEvType type, float kmh, float at)
	{
		// Coins are read before and after the pass, so the result is only this event's change.
		EvaluateJob.Approach(s, type, kmh, at);
		int before = s.Record.iCoins;
		bool photo = EvaluateJob.Pass(s, s.body);
		return (s.Record.iCoins - before, photo ? s.photoIcon.sprite.name : null);
	}

	[Fact]
	public void StreetEventsRunToTheChaseThatEndsTheRace()
	{
		StreetScene s = Race();
		// After s.Drive(25) three events have run, the last one a chase. It finishes the race,
		// ends the game and shows the reward.
		s.Drive(25f);
		Assert.Equal("003", s.icon.GetComponentInChildren<Text>().text);
		Assert.Equal(kVars.E_StEvType.ePerHuida, s.Current.geEsEvType);
		Assert.Equal(3, s.Record.iStEvs);
		Assert.Equal(1, s.Record.iFinish);
		Assert.True(s.Record.bSupered);
		Assert.Equal(kVars.E_GameState.eGameOver, kVars.peGameState);
		Assert.True(s.ui.poRewardUI.activeSelf);
	}

	[Fact]
	public void EventPhasesDriveLightsBarsAndDoor()
	{
		StreetScene s = Race();
		s.evs.vStartStreetEv(3, s.car.pfPkmTot + 20f);   // eBus: lights and barrier
		Host.Frames(60);
		// 60 frames in, the event is in its first phase: the red lamp is lit and the first bar is
		// about 0.75 full.
		Assert.Equal(kVars.E_StEvsStatus.eFirst, s.evs.peStatus);
		Assert.Equal("Red", s.Current.transform.Find("TLs/R").GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.Equal(0.75f, s.Current.transform.Find("Bar0/Fill").GetComponent<Image>().fillAmount, 1);
		Host.Frames(240);
		// 240 frames later the event is in its middle phase, with green lamps and the second bar
		// critical.
		Assert.Equal(kVars.E_StEvsStatus.eMed, s.evs.peStatus);
		Assert.Equal(kVars.E_ModeTL.eGreen, s.evs.peTLMode);   // the mode the lamps show
		Assert.Equal("Green", s.Current.transform.Find("TLs/G").GetComponent<MeshRenderer>().sharedMaterial.name);
		Assert.True(s.Current.transform.Find("Bar1/Critical").gameObject.activeSelf);
		Host.Frames(60);   // the door takes about 1.5 s to open
		Assert.InRange(s.Current.transform.Find("Barriers/Door").localRotation.eulerAngles.y, 80f, 90f);
		// Once the door is open, the walker is hidden.
		Assert.False(s.Current.transform.Find("Walker").gameObject.activeSelf);
	}

	[Fact]
	public void ABarrierDoorSwingsOnceToEachNewStatus()
	{
		Host.Reset();
		scpBarrierMove door = StreetScene.Add<scpBarrierMove>("Door");
		Host.Step(0.02f);
		door.vSetStatus(true);
		Host.Frames(30);
		Assert.InRange(door.transform.localRotation.eulerAngles.y, 45f, 70f);   // half a second in: part way
		Host.Frames(90);
		Assert.InRange(door.transform.localRotation.eulerAngles.y, 86f, 90f);
		door.vSetStatus(false);
		Host.Frames(120);
		Assert.InRange(door.transform.localRotation.eulerAngles.y, 0f, 4f);
	}

	[Fact]
	public void TheFirstPhaseRecommendsTheSpeedToArriveAsItEnds()
	{
		StreetScene s = Race();
		s.evs.vStartStreetEv(3, s.car.pfPkmTot + 20f);
		Host.Frames(60);
		// The time left in the first phase is the first timer less the time already spent.
		float left = s.Current.pv3MovTimers.x - s.Current.Get<float>("gfTimeCurr_s");
		float far = Vector3.Distance(s.Current.transform.position, s.car.transform.position);
		Assert.Equal(far / left, s.car.pfSpRecomended_ms, 1);   // distance over the time left, 3 s here
	}

	[Fact]
	public void FinesAddUpAndTheLastMatchedIsPhotographed()
	{
		StreetScene s = Race("accel=0.6");
		Assert.Equal((160, (string)null), Pass(s, kVars.E_StEvType.eAmbulance, 50.5f, 5f));   // 0.5 km/h over the limit is tolerated
		Assert.Equal((-200 + 140, "SL"), Pass(s, kVars.E_StEvType.eTank, 52f, 5f));
		Assert.Equal((-200 + 120, "SL"), Pass(s, kVars.E_StEvType.eSL, 27f, 5f));               // eSL lowers the limit to 25
		Assert.Equal((-200 + 170, "SL"), Pass(s, kVars.E_StEvType.eTraffic, 60f, 5f));         // green in eMed, fast only
		Assert.Equal((-400 - 300 + 150, "Risk"), Pass(s, kVars.E_StEvType.eGarbage, 40f, 8f)); // red in eLast, and risk
		Assert.Equal((-400 - 300 + 130, "Risk"), Pass(s, kVars.E_StEvType.eBus, 40f, 1f));    // red in eFirst, and risk
		// The six passes count six events, and none of them is finished.
		Assert.Equal(6, s.Record.iStEvs);
		Assert.Equal(6, s.Record.iNoFinish);
	}

	[Fact]
	public void OutOfTimeStopsRecordsAndDampedCopiesAreNotJudged()
	{
		StreetScene s = Race();
		Pass(s, kVars.E_StEvType.eFire, 40f, 12f);
		// An eFire pass with at = 12 runs out of time. The player is then out of the race, and no
		// unfinished event is counted.
		Assert.True(kVars.pxTrfInc.bOutTime);
		Assert.False(kVars.pxTrfInc.bInRace);
		Assert.Equal(0, s.Record.iNoFinish);
		Pass(s, kVars.E_StEvType.ePerHuida, 40f, 1f);
		// A chase passed after leaving the race is not counted as a finish.
		Assert.Equal(0, s.Record.iFinish);
		Host.Frames(160);
		// 160 frames later the game is over and the coins are still held.
		Assert.Equal(kVars.E_GameState.eGameOver, kVars.peGameState);
		Assert.NotEqual(0, s.Record.iCoins);
		Pass(s, kVars.E_StEvType.eFire, 0f, 1f);
		Assert.Equal(0, s.Record.iCoins);   // outside the race coins go to 0

		s = Race("car-type=eDamped");
		// A damped car passing at 80 km/h gains nothing, gets no photo and is not counted.
		Assert.Equal((0, (string)null), Pass(s, kVars.E_StEvType.eTraffic, 80f, 5f));
		Assert.Equal(0, s.Record.iStEvs);
	}

	[Fact]
	public void TachometerFollowsTheCarAndAnEmptyTankEndsTheRace()
	{
		StreetScene s = Race("speed=72");
		s.Drive(4f);
		Transform t = s.tacho.transform;
		// The needle turns 5.4 degrees per m/s, which is 1.5 degrees per km/h.
		Assert.Equal(s.car.pfDeltaSpeed_ms * 5.4f, StreetScene.Angle(t.Find("Needle")), 1);
		Assert.Equal(75f, StreetScene.Angle(t.Find("NeedleSpLim")), 1);          // 50 km/h
		Assert.Equal(108f, StreetScene.Angle(t.Find("NeedleSpWanted")), 1);      // 72 km/h
		// The fuel needle stands at −100 + (5 − used) × 40: at +100 with 5 l left and at −100 with
		// the tank empty.
		Assert.Equal(-100f + (5f - s.car.pfFuelCons_l) * 40f, t.Find("FuelSldNeedle").localPosition.y, 2);
		Assert.False(t.Find("SpWanted").gameObject.activeSelf);

		s = Race("used=4.999");
		s.car.pfFuelCons_l = 4.999f;
		int built = 0;
		Host.RegisterScene("Garage", () => { StreetScene.Obj("GarageRoot"); built++; });
		s.Drive(4f);
		Host.Frames(180);
		// An empty tank ends the race and loads Garage, whose builder runs only once.
		Assert.Equal(("Garage", 1), (SceneManager.GetActiveScene().name, built));   // the race ends once
	}

	[Fact]
	public void EachEndModeEndsTheRaceItsWay()
	{
		foreach (kVars.E_EndGame mode in Enum.GetValues(typeof(kVars.E_EndGame)))
		{
			Host.Reset();
			StreetScene s = RaceEndJob.Build(new Args(new string[0]));
			kVars.vEndRace(mode);
			Host.Step(0.02f);
			Assert.False(s.drive.enabled);
			// Every mode disables driving and shows the spinner within one step.
			Assert.True(s.ui.transform.Find("Wait/Spinner").gameObject.activeSelf, mode.ToString());
			Host.Frames(160);
			// After 160 frames, eGarage has loaded build index 1, eQuit has asked to quit, eReload
			// and eGarage have destroyed the UI, and eShowResult shows the reward.
			Assert.Equal(mode == kVars.E_EndGame.eGarage ? 1 : 0, SceneManager.GetActiveScene().buildIndex);
			Assert.Equal(mode == kVars.E_EndGame.eQuit, Host.QuitAsked);
			Assert.Equal(mode == kVars.E_EndGame.eReload || mode == kVars.E_EndGame.eGarage, s.ui == null);
			Assert.Equal(mode == kVars.E_EndGame.eShowResult, s.ui != null && s.ui.poRewardUI.activeSelf);
		}
	}

	[Fact]
	public void IncidentsKeepThePlayerOutOfTheRaceUntilReset()
	{
		Host.Reset();
		StreetScene s = RaceEndJob.Build(new Args(new string[0]));
		kVars.vSetIncident(kVars.E_TrfIncident.eAgent, true, "x");
		kVars.vSetIncident(kVars.E_TrfIncident.eWarning, true, "x");
		// Agent and warning incidents set the speed-limit flag but leave the player in the race.
		Assert.True(kVars.pxTrfInc.bInRace);
		Assert.True(kVars.pxTrfInc.bSpLimit);
		kVars.vSetCollision();
		kVars.vSetIncident(kVars.E_TrfIncident.eCollision, false, "");
		// A collision set and then cleared takes the player out of the race, and the InRace icon
		// is shown.
		Assert.False(kVars.pxTrfInc.bInRace);
		Assert.True(s.ui.transform.Find("InRace").gameObject.activeSelf);
		kVars.vResetGame();
		Assert.True(kVars.pxTrfInc.bInRace);
		// vResetGame puts the player back in the race, clears the speed limit and returns to the
		// prepare state.
		Assert.False(kVars.pxTrfInc.bSpLimit);
		Assert.Equal(kVars.E_GameState.ePrepare, kVars.peGameState);
		// 3725 s is 1 h 2 min 5 s, and only the minutes and seconds are shown.
		Assert.Equal("02:05", kVars.szFormatCrono(3725));
		// From 10 towards 3 with 2 the result is 8; from 4, only 1 away, it is 3.
		Assert.Equal(8f, kVars.fSmooth(10f, 3f, 2f));
		Assert.Equal(3f, kVars.fSmooth(4f, 3f, 2f));
		// The fines map in order to ids 0 to 3.
		Assert.Equal(new[] { 0, 1, 2, 3 }, Array.ConvertAll(new[] { kVars.E_Multas.eNone, kVars.E_Multas.eSL, kVars.E_Multas.eTL, kVars.E_Multas.eRisk }, kVars.iMutlta2Id));
	}

	[Fact]
	public void AnEventPastTheLastIconShowsTheLastIcon()
	{
		Host.Reset();
		var icons = new[] { StreetScene.Icon("finish"), StreetScene.Icon("limit") };
		var image = new GameObject("Image").AddComponent<Image>();
		scpSetStEvIcon icon = StreetScene.Add<scpSetStEvIcon>("Icon").Set("guiimImage", image, "gaxIcons", icons, "gacColor", new[] { Color.red });
		// ePerHuida lies past both icons, so the last icon is shown; with only one colour given,
		// that colour is used.
		icon.vSetIcon(kVars.E_StEvType.ePerHuida);
		Assert.Equal("limit", image.sprite.name);
		Assert.Equal(Color.red, image.color);
	}
}
