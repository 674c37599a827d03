// Jobs `player-car` and `joystick-car`: the cars driven through the scenes the example builds.
using Example;
using ElroTor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the player car with its speed slider and the free car with an on-screen joystick. It then
/// checks speed, distance along the route, current waypoint and position. Each test resets the
/// host, builds the car through CarsJob and steps fixed 0.05 s frames, so the elapsed time is the
/// frame count times 0.05.
/// </summary>
public class CarsTests
{
	[Fact]
	public void PlayerCarRampsToTheSliderSpeedAlongTheRoute()
	{
		Host.Reset();
		scpWPCarJoystickCtrl car = CarsJob.BuildPlayer(new Args(new string[0]), out Slider slider);
		scnDmpFctFllwr f = car.pscSFFr;
		slider.value = 150f;
		// 300 frames of 0.05 s are 15 s. At 1 m/s² the car reaches 15 m/s, still below the wanted
		// speed.
		Host.Frames(300, 0.05f);
		// The slider's 150 km/h is capped to 120 km/h, which is 33.333 m/s.
		Assert.Equal(120f / 3.6f, f.pfSpWanted_ms, 3);
		Assert.Equal(15f, f.pfDeltaSpeed_ms, 3);
		// Speed is raised before the car moves in each frame, so frame k covers 0.05k × 0.05 m,
		// and 300 frames add up to 112.875 m.
		Assert.Equal(0.0025f * 300 * 301 / 2, f.pfPkmTot, 2);
		Assert.Equal(2, f.piWPCurr);
		Assert.Equal(f.pscRoute.pliMyRoute[2], f.piWPCurrId);
		// Waypoint 2 lies 60 m along the route, so the distance past it is the total less 60.
		Assert.Equal(f.pfPkmTot - 60f, f.pfPkmPar, 2);
		Assert.True(Vector3.Distance(f.pscRoute.v3GetPathPosTot(f.pfPkmTot), car.transform.position) < 1e-3f);
		Assert.Equal(f.pscRoute.v3GetWPPos(2), f.pv3LookingTo);
	}

	[Fact]
	public void PlayerCarBrakesToAStopAndIgnoresTheSliderWhenInactive()
	{
		Host.Reset();
		scpWPCarJoystickCtrl car = CarsJob.BuildPlayer(new Args(new[] { "acel=4" }), out Slider slider);
		slider.value = 36f;
		Host.Frames(100, 0.05f);
		// The slider's 36 km/h is 10 m/s, and with acel=4 the car is near that speed after 5 s.
		Assert.InRange(car.pscSFFr.pfDeltaSpeed_ms, 9.8f, 10.2f);
		slider.value = 0f;
		Host.Frames(200, 0.05f);
		Assert.Equal(0f, car.pscSFFr.pfDeltaSpeed_ms);
		// An inactive car neither moves nor takes up the slider's new speed.
		car.pbActive = false;
		slider.value = 100f;
		Vector3 at = car.transform.position;
		Host.Frames(20, 0.05f);
		Assert.Equal(at, car.transform.position);
		Assert.Equal(0f, car.pscSFFr.pfDeltaSpeed_ms);
	}

	[Fact]
	public void JoystickCarGainsTheSameSpeedPerPushAtAnyTimeFollowsThePathAndStopsWithoutReversing()
	{
		Host.Reset();
		scpCarJoystickCtrl car = CarsJob.BuildFree(new Args(new string[0]), out UIJoystick joystick);
		scnDmpFctFllwr f = car.GetComponent<scnDmpFctFllwr>();
		Host.Step(0.05f);
		CarsJob.Push(joystick, 1f);
		Host.Frames(200, 0.05f);
		Assert.Equal(1f, joystick.vertical, 3);
		CarsJob.Push(joystick, 0f);
		Assert.Equal(0f, joystick.vertical);
		Host.Frames(20, 0.05f);
		// A full push adds gfAcel_ms * gfSpeedCft = 0.1 * 30 m/s each second: 10 s give 30 m/s.
		Assert.InRange(car.pfDeltaSpeed_ms, 29.9f, 30.05f);
		Assert.Equal(2, car.piWPCurr);
		// On this path waypoint 2 lies 100 m in.
		Assert.Equal(car.pfPkmTot - 100f, car.pfPkmPar, 2);
		Assert.True(Vector3.Distance(car.pscPath.v3GetPathPosTot(car.pfPkmTot, out int _, out float _), car.transform.position) < 1e-3f);
		Assert.Equal((car.piWPCurr, car.pfPkmTot, car.pfPkmPar), (f.piWPCurr, f.pfPkmTot, f.pfPkmPar));
		CarsJob.Push(joystick, -1f);
		// 15 s of full reverse push bring the car to rest. After that its speed stays within 0.01
		// of zero and it gains no distance.
		Host.Frames(300, 0.05f);
		float run = car.pfPkmTot;
		Host.Frames(20, 0.05f);
		Assert.InRange(car.pfDeltaSpeed_ms, 0f, 0.01f);
		Assert.InRange(car.pfPkmTot - run, 0f, 0.01f);
		CarsJob.Push(joystick, 1f);
		Host.Frames(20, 0.05f);
		CarsJob.Push(joystick, 0f);
		Host.Frames(20, 0.05f);
		Assert.InRange(car.pfDeltaSpeed_ms, 2.9f, 3.05f); // the same 3 m/s for a second's push 27 s into the game
	}
}
