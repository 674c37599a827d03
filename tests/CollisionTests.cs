// Job `collision`: the crash scene the example builds, hit solidly and through triggers.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Builds the crash scene, starts the race and puts the other car on the race car's body. It then
/// fires hits and triggers and checks dents, the accident flag, sounds, physics and how the race
/// ends. A dent is measured against a fresh panel mesh, as the distance a vertex has moved from the
/// same vertex there.
/// </summary>
public class CollisionTests
{
	static CrashScene Crash(params string[] args)
	{
		Host.Reset();
		CrashScene s = CrashScene.Build(new Args(args));
		s.race.Start();
		// The 60 frames let the race get going before the two cars are placed on top of each
		// other.
		Host.Frames(60);
		s.other.transform.root.position = s.race.body.transform.position;
		return s;
	}
	/// <summary>
	/// Returns how far the given vertex of the collider's mesh lies from the same vertex of an
	/// undented panel.
	/// </summary>
	static float Moved(Collider c, int vertex) { return (c.GetComponent<MeshFilter>().sharedMesh.vertices[vertex] - StreetScene.Panel("").vertices[vertex]).magnitude; }

	[Fact]
	public void CrashDentsCountsSoundsAndEndsTheRace()
	{
		CrashScene s = Crash();
		StreetScene r = s.race;
		Vector3 at = r.body.transform.position;
		CrashScene.Hit(r.body, s.other, at, Vector3.back);
		Assert.True(kVars.pxTrfInc.bAccident);
		Assert.InRange(Moved(s.other, 12), 0.99f, 1.01f);     // the vertex at the contact moves by the whole normal
		Assert.Equal(0f, Moved(r.body, 12));                  // the traffic car stands still: nothing dented
		Host.Trigger("OnTriggerEnter", r.body.gameObject, s.other);
		// The trigger plays exactly one sound, the crash clip.
		Assert.Equal("crash", Host.PlayedSounds.Single().clip.name);
		// After the trigger the race body is no longer kinematic, the other car has gravity, and
		// the car and its follower are switched off at speed 0.
		Assert.False(r.body.GetComponent<Rigidbody>().isKinematic);
		Assert.True(s.other.GetComponent<Rigidbody>().useGravity);
		Assert.False(r.car.enabled);
		Assert.False(s.follower.enabled);
		Assert.Equal(0f, r.car.pfDeltaSpeed_ms);
		// The orbit camera starts 120 up and 120 along x from the crash point, and 160 frames
		// later the garage scene is active.
		Assert.Equal(at + new Vector3(120f, 120f, 0f), s.orbit.transform.position);
		Host.Frames(160);
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheDentSitsWhereTheOtherCarWasHit()
	{
		CrashScene s = Crash();
		// After the other car is moved 0.5 along z and hit at its own position, the dent still
		// lands on its centre vertex.
		s.other.transform.root.position += new Vector3(0f, 0f, 0.5f);
		CrashScene.Hit(s.race.body, s.other, s.other.transform.position, Vector3.back);
		Assert.InRange(Moved(s.other, 12), 0.99f, 1.01f);     // its centre, where it was hit
		var errors = new System.Collections.Generic.List<string>();
		// Exceptions logged during the next hit are collected, so the test can show that none
		// occurred.
		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
		Collider bare = StreetScene.Obj("Bare", StreetScene.Obj("Truck").transform, kVars.SZ_tgBody).AddComponent<BoxCollider>();
		CrashScene.Hit(s.race.body, bare, s.race.body.transform.position, Vector3.back);   // a body without a mesh: nothing to dent
		Assert.Empty(errors);
	}

	[Fact]
	public void OnlyBodiesCountAndWalkersDentThemselves()
	{
		CrashScene s = Crash("sounds=bang");
		StreetScene r = s.race;
		CrashScene.Hit(r.body, StreetScene.Obj("Road", null, kVars.SZ_tgRoad).AddComponent<BoxCollider>(), r.body.transform.position, Vector3.down);
		// Hitting a road-tagged collider does not count as an accident.
		Assert.False(kVars.pxTrfInc.bAccident);
		s.walker.transform.position = r.body.transform.position;
		CrashScene.Hit(r.body, s.walker, r.body.transform.position, Vector3.left);
		Assert.True(kVars.pxTrfInc.bAccident);
		Assert.InRange(Moved(s.walker, 12), 0.99f, 1.01f);
		Assert.InRange(Moved(s.walker, 13), 0.98f, 0.995f);    // 1 m away of 100: 0.99
		Host.Trigger("OnTriggerEnter", s.walker.gameObject, r.body);
		Assert.Equal("bang", Host.PlayedSounds.Single().clip.name);   // one clip: the crash sound is clamped to it
		// After the walker's trigger, the driving script is inactive and the player is out of the
		// race.
		Assert.False(r.drive.pbActive);
		Assert.False(kVars.pxTrfInc.bInRace);
	}
}
