// Job `cameras`: split screen, chase camera modes with the pointer, crash orbit, minimap and second camera, as the example joins them.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the camera scenes the example builds and checks what each camera shows: the split screen,
/// the chase camera's modes and pointer, the orbit after a crash, the minimap and the second
/// camera. Each test first calls Host.Reset so that static engine state and singletons start empty.
/// It then builds a scene through a job and advances time with Host.Step, Host.Frames or
/// PlatoonJob.Drive. Positions are compared in screen pixels, with (640, 360) as the point a
/// centred target lands on.
/// </summary>
public class CameraTests
{
	[Fact]
	public void SplitScreenSplitsWhenPlayersPartAndMergesWhenTheyMeet()
	{
		Host.Reset();
		CamerasJob.Scene s = CamerasJob.Build(new Args(new[] { "trigger=20" }));
		// The split screen is initialized as soon as the scene is built, but it stays disabled
		// until the split button is pressed.
		Assert.True(s.Split.pbIsInitialized);
		Assert.False(s.Split.enabled);
		s.SplitButton.onClick.Invoke();
		PlatoonJob.Drive(s.Platoon, 60f, 1f);
		Assert.False(s.Split.pbIsSplitscreenOn);
		// While the two players are close there is one view, and it is centred on the midpoint
		// between them.
		Vector3 middle = s.Top.WorldToScreenPoint((s.Split.ptPlayer1.position + s.Split.ptPlayer2.position) / 2f);
		Assert.Equal(640f, middle.x, 0);
		Assert.Equal(360f, middle.y, 0);
		PlatoonJob.Drive(s.Platoon, 60f, 10f);
		// After the longer drive the players are far enough apart to split the view, and the
		// second view comes from the split screen's single child camera.
		Assert.True(s.Split.pbIsSplitscreenOn);
		Camera second = s.Split.GetComponentsInChildren<Camera>(true).Single();
		Assert.True(second.gameObject.activeSelf);
		// Player 2 is the fourth car of the platoon, at child index 3.
		Assert.Equal(s.Platoon.Cars.GetChild(3), s.Split.ptPlayer2);
		// Driving at 0 lets the players close up again, so the views merge and the second camera
		// is switched off.
		PlatoonJob.Drive(s.Platoon, 0f, 16f);
		Assert.False(s.Split.pbIsSplitscreenOn);
		Assert.False(second.gameObject.activeSelf);
		PlatoonJob.Drive(s.Platoon, 60f, 10f);
		Assert.True(s.Split.pbIsSplitscreenOn);
		s.Split.vSetTarget(1, null); // player 1 left alone: one view, on them
		PlatoonJob.Drive(s.Platoon, 60f, 1f);
		Assert.False(second.gameObject.activeSelf);
		// With one target, the single view centres that player instead of a midpoint.
		Vector3 lead = s.Top.WorldToScreenPoint(s.Split.ptPlayer1.position);
		Assert.Equal(640f, lead.x, 0);
		Assert.Equal(360f, lead.y, 0);
	}

	[Fact]
	public void SplitScreenLeavesOnlyItsOwnListener()
	{
		Host.Reset();
		GameObject cam = Host.Inactive("Primary");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.SetActive(true);
		scpSplitScreen split = CamerasJob.SplitScreen(new Args(new string[0]), cam.GetComponent<Camera>());
		Host.Step(1f / 30f);
		Assert.True(split.pbIsInitialized);
		// After one frame, the only audio listener among the split screen's children is the one
		// named after it.
		Assert.Equal(new[] { "Audio Listener (scpSplitScreen)" }, split.GetComponentsInChildren<AudioListener>(true).Select(l => l.name));
	}

	[Fact]
	public void ChaseCameraModesPointerAndCrashOrbit()
	{
		Host.Reset();
		CamerasJob.Scene s = CamerasJob.Build(new Args(new[] { "ahead=5", "driver-fov=70" }));
		Transform lead = s.Platoon.Leader.transform;
		PlatoonJob.Drive(s.Platoon, 40f, 3f);
		// The argument ahead=5 puts the pointer 5 past the leader's total route distance, and the
		// pointer stands at that route position.
		Assert.Equal(s.Platoon.Leader.pscSFFr.pfPkmTot + 5f, Inspector.Get<float>(s.Pointer, "pfPkTot"), 3);
		Assert.Equal(s.Platoon.Route.v3GetPathPosTot(Inspector.Get<float>(s.Pointer, "pfPkTot")), s.Pointer.transform.position);
		Vector3 top = s.Main.WorldToScreenPoint(lead.position);
		Assert.Equal(640f, top.x, 0);
		Assert.Equal(360f, top.y, 0);
		// Two mode steps reach the driver view, and a third brings back the top view.
		s.Chase.vNextMode();
		s.Chase.vNextMode();
		PlatoonJob.Drive(s.Platoon, 40f, 0.5f);
		Assert.Equal(kVars.E_CamPos.eDriver, kVars.peCamPos);
		// The argument driver-fov=70 sets the field of view in driver mode, and the camera sits on
		// the leader's Driver child.
		Assert.Equal(70f, s.Main.fieldOfView);
		Assert.Equal(lead.Find("Driver").position, s.Main.transform.position);
		Assert.Equal(360f, s.Main.WorldToScreenPoint(s.Pointer.transform.position).y, 0);
		s.Chase.vNextMode();
		Assert.Equal(kVars.E_CamPos.eTop, kVars.peCamPos);

		// The crash orbit leaves the main camera as the only camera, turns the chase camera off
		// and starts 120 up and 120 along x from the leader.
		Singleton<scpCamRotateAround>.Instance.vRotateAround(lead);
		Assert.Equal(new[] { s.Main }, Camera.allCameras);
		Assert.False(s.Chase.enabled);
		Vector3 point = lead.position, from = s.Main.transform.position - point;
		Assert.Equal(new Vector3(120f, 120f, 0f), from);
		Host.Frames(60, 1f / 30f);
		Vector3 to = s.Main.transform.position - point;
		// 60 frames of 1/30 s are 2 s, in which the horizontal offset turns through 90 degrees
		// while the height stays at 120.
		Assert.Equal(90f, Vector3.Angle(new Vector3(from.x, 0f, from.z), new Vector3(to.x, 0f, to.z)), 1);
		Assert.Equal(120f, to.y, 3);
	}

	[Fact]
	public void MiniMapIconsAndSecondCameraFollowTheCars()
	{
		Host.Reset();
		SpawnerJob.Scene s = SpawnerJob.Build(new Args(new[] { "lanes=1", "cars=4", "map-radius=25" }));
		SpawnerJob.Drive(s, 2f, 0.5f);
		s.Map.vSwapActive();
		Host.Frames(3, 1f / 30f);
		Transform lead = s.Lanes[0].Leader.transform;
		// The minimap sits 120 above the leader. With map-radius=25, icons of cars nearer than 25
		// get scale 3.5 and farther ones get 2.5.
		Assert.Equal(lead.position + new Vector3(0f, 120f, 0f), s.Map.transform.position);
		var icons = s.Map.GetComponentsInChildren<SpriteRenderer>();
		var cars = s.Lanes[0].Cars.Cast<Transform>().ToArray();
		for (int i = 0; i < 4; i++)
		{
			Vector3 flat = new Vector3(cars[i].position.x - lead.position.x, 0f, cars[i].position.z - lead.position.z);
			Assert.Equal(flat.magnitude > 25f ? 2.5f : 3.5f, icons[i].transform.localScale.x);
			// Each icon lies at height 60 over the leader, as far out as its car but no farther
			// than the 25 radius.
			Assert.Equal(Mathf.Min(flat.magnitude, 25f), Vector3.Distance(icons[i].transform.position, new Vector3(lead.position.x, 60f, lead.position.z)), 0);
		}
		Camera cam2 = s.Cam2.GetComponent<Camera>();
		Assert.True(cam2.enabled);
		// The second camera follows the last car, cars[3], from 6 up and 10 behind.
		Assert.Equal(cars[3].position + new Vector3(0f, 6f, -10f), s.Cam2.transform.position);
		Transform block = new GameObject("Block").transform;
		block.position = lead.position + new Vector3(5f, 0f, 0f);
		s.Map.vAddBlock(block);
		Host.Step(1f / 30f);
		// The road icon is the map's fifth child, after the four car icons.
		Transform road = s.Map.transform.GetChild(4);
		Vector3 off = road.position - block.position;
		Assert.InRange(new Vector3(off.x, 0f, off.z).magnitude, 0f, 0.5f); // the road icon over its block, not over a car

		s.Cam2.vSetTarget(null);
		Host.Step(1f / 30f);
		Assert.False(cam2.enabled);
		// Clearing the target disables the second camera, and a split screen built with no camera
		// does not initialize.
		Assert.False(CamerasJob.SplitScreen(new Args(new string[0]), null).pbIsInitialized);
	}
}
