// Jobs `shooter` and `joystick`: the demo scenes the example builds, driven by input and pointer events.
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

/// <summary>
/// Plays the shooter demo with keyboard axes and keys, and the joystick demo with pointer events.
/// It checks positions, bullets, respawns and the cross-platform axes. Each axis or key set through
/// Host keeps its value until it is set again, which is why the tests set them back to zero.
/// </summary>
public class DemosTests
{
	[Fact]
	public void PlayerWalksAndShootsABulletThatDestroysARedGuyWhichRespawns()
	{
		Host.Reset();
		Player player = ShooterJob.Build(new Args(new[] { "red-guys=1", "red-speed=0", "fire-time=0.1" }));
		var touching = new HashSet<(int, int)>();
		var bullets = new HashSet<int>();
		var reds = new HashSet<int>();
		Host.SetAxis("Vertical", 1f);
		ShooterJob.Play(1f, touching, bullets, reds);
		Host.SetAxis("Vertical", 0f);
		// A second of full vertical input carries the player about 5 forward, and the main camera
		// trails 6 behind.
		Assert.InRange(player.transform.position.z, 4.9f, 5.2f);
		Assert.Equal(player.transform.position.z - 6f, Camera.main.transform.position.z, 3);
		GameObject red = GameObject.FindGameObjectWithTag("redguy");
		red.transform.position = player.transform.position + new Vector3(0f, 0f, 6f);
		Host.SetKey(KeyCode.F, true);
		ShooterJob.Play(0.1f, touching, bullets, reds);
		// After 0.1 s of holding F, no bullet has been recorded yet.
		Assert.Empty(bullets);
		ShooterJob.Play(0.3f, touching, bullets, reds);
		Assert.True(red == null);
		// The bullet destroys the red guy and a new one respawns, so two ids have been seen and
		// one is alive.
		Assert.Equal(2, reds.Count);
		Assert.Single(GameObject.FindGameObjectsWithTag("redguy"));
		Host.SetKey(KeyCode.F, false);
		Host.Step(1f / 60f);
		bullet flying = Object.FindObjectOfType<bullet>();
		Vector3 at = flying.transform.position;
		Host.SetAxis("Horizontal", 1f);
		ShooterJob.Play(0.2f, touching, bullets, reds);
		// Horizontal input leaves a flying bullet's x unchanged, and the bullet goes on forward by
		// more than 3 in 0.2 s.
		Assert.Equal(at.x, flying.transform.position.x, 4);
		Assert.True(flying.transform.position.z > at.z + 3f);
	}

	[Fact]
	public void DragMovesTheKnobWithinRangeFeedsTheAxesAndMovesTheTank()
	{
		Host.Reset();
		JoystickJob.Scene s = JoystickJob.Build(new Args(new[] { "size=100", "sensitivity=2" }));
		s.move.OnPointerDown(JoystickJob.Finger(s, s.move, new Vector2(30f, 40f)));
		s.turretStick.OnDrag(JoystickJob.Finger(s, s.turretStick, new Vector2(-500f, 0f)));
		Host.Frames(60);
		// With size=100 the radius is 50, so a press at (30, 40) reads (0.6, 0.8).
		Assert.True(s.move.joystickData == new Vector2(0.6f, 0.8f));
		// With sensitivity=2 the Horizontal axis reads 0.6 × 2 = 1.2.
		Assert.Equal(1.2f, CrossPlatformInputManager.GetAxis("Horizontal"), 4);
		Assert.True(Vector3.Distance(s.tank.transform.position, new Vector3(3f, 0f, 4f)) < 1e-3f);
		// A drag of 500 to the left is clamped to unit length, (−1, 0), which turns the turret to
		// 270 degrees.
		Assert.True(s.turretStick.joystickData == new Vector2(-1f, 0f));
		Assert.Equal(270f, s.turret.transform.eulerAngles.y, 2);
		Assert.Contains("Label:" + s.move.joystickData, Host.GuiDrawn);
		s.move.OnPointerUp(null);
		s.aim.OnPointerDown(JoystickJob.Finger(s, s.aim, new Vector2(0f, -20f)));
		s.aim.OnPointerUp(null);
		Host.Step(0.02f);
		Assert.True(s.move.joystickData == Vector2.zero);
		// Releasing zeroes the move stick, while AimY still reads the aim press after its release:
		// −20 out of the radius of 50 gives −0.4.
		Assert.Equal(-0.4f, CrossPlatformInputManager.GetAxis("AimY"), 4);
	}
}
