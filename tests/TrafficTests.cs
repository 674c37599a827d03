// Jobs `platoon`, `spawner`, `traffic-jam`: the spawners' platoons through the scenes the example builds; then the follower modes.
using System.Linq;
using ElroTor;
using Example;
using UnityEngine;
using Xunit;

public class TrafficTests
{
	/// <summary>
	/// Reads the texture name on the shared material of the first MeshRenderer under the car. The
	/// tests use it to tell the traffic-light skins (TL-green, TL-red) from the plain colour skins.
	/// </summary>
	static string Skin(Component car) { return car.GetComponentInChildren<MeshRenderer>().sharedMaterial.mainTexture.name; }
	/// <summary>
	/// Lists each platoon car's pfPkmTot in platoon order, with index 0 the leader, so the
	/// difference between neighbours is the gap between two cars.
	/// </summary>
	static float[] Pks(PlatoonJob.Scene s) { return s.Platoon.Select(c => c.pfPkmTot).ToArray(); }
	// A spring's coil points S1..S3 go round the unit circle a tenth of a turn apart (10 points a circle).
	static void AssertCoil(LineRenderer line)
	{
		for (int i = 1; i <= 3; i++)
		{
			Vector3 p = line.transform.Find("S" + i).localPosition;
			// For i = 1 the expected point is (cos 36°, sin 36°), about (0.8090, 0.5878), compared
			// to four decimals.
			Assert.Equal(System.MathF.Cos(i * System.MathF.PI / 5f), p.x, 4);
			Assert.Equal(System.MathF.Sin(i * System.MathF.PI / 5f), p.y, 4);
		}
	}

	[Fact]
	public void PlatoonFollowsLeaderOnSpringsAndShowsTrafficLights()
	{
		Host.Reset();
		PlatoonJob.Scene s = PlatoonJob.Build(new Args(new[] { "cars=3", "gap=6", "offset=10" }));
		// Three followers at gap 6 behind an offset of 10 put the leader at 10 + 3 × 6 = 28, and
		// each follower steps back by 6.
		Assert.Equal(new[] { 28f, 22f, 16f, 10f }, Pks(s));
		Assert.True(s.Springs.gameObject.activeSelf);
		PlatoonJob.Drive(s, 50f, 8f);
		kCarValues[] cars = s.Platoon;
		// While moving, the leader must be past at least one waypoint and well beyond its start at
		// 28. Each gap may stretch within 5.8 to 6.6 of the nominal 6.
		Assert.True(cars[0].pfPkmTot > 55f && cars[0].piWPCurr > 1);
		for (int i = 1; i < cars.Length; i++) Assert.InRange(cars[i - 1].pfPkmTot - cars[i].pfPkmTot, 5.8f, 6.6f);
		Assert.All(cars.Skip(1), c => Assert.Equal("TL-green", Skin(c)));
		PlatoonJob.Drive(s, 0f, 12f);
		// After driving with 0, the first follower shows the red skin and every gap settles back
		// to 6 within two decimals.
		Assert.Equal("TL-red", Skin(cars[1]));
		for (int i = 1; i < cars.Length; i++) Assert.Equal(6f, cars[i - 1].pfPkmTot - cars[i].pfPkmTot, 2);
		var line = s.Springs.GetComponentInChildren<LineRenderer>();
		Assert.Equal(22, line.positionCount);
		// The spring line starts at the PtIni point of car 1, not at the car's own origin.
		Assert.Equal(cars[1].transform.Find("PtIni").position, line.transform.position);
		AssertCoil(line);
	}

	[Fact]
	public void PausedGameLeavesTheFollowersWhereTheyWere()
	{
		Host.Reset();
		PlatoonJob.Scene s = PlatoonJob.Build(new Args(new[] { "cars=3", "gap=6", "offset=10" }));
		PlatoonJob.Drive(s, 50f, 4f);
		float[] pks = Pks(s);
		// Ten frames of zero delta time must leave every pfPkmTot exactly unchanged. Driving again
		// afterwards must bring the gaps back into range.
		Host.Frames(10, 0f);
		Assert.Equal(pks, Pks(s));
		PlatoonJob.Drive(s, 50f, 4f);
		pks = Pks(s);
		for (int i = 1; i < pks.Length; i++) Assert.InRange(pks[i - 1] - pks[i], 5.8f, 6.6f);
	}

	/// <summary>
	/// Sets both spring ends by field name while the object is still inactive, then activates it
	/// and runs a single PlatoonJob.Dt step, so the coil checked afterwards comes from that first
	/// frame.
	/// </summary>
	static LineRenderer InspectorSpring<T>() where T : MonoBehaviour
	{
		GameObject go = Host.Inactive(typeof(T).Name);
		Inspector.Set(go.AddComponent<T>(), "gtOrigin", new GameObject("Rear").transform, "gtTarget", new GameObject("Front").transform);
		go.SetActive(true);
		Host.Step(PlatoonJob.Dt);
		return go.GetComponent<LineRenderer>();
	}

	[Fact]
	public void SpringsWithInspectorTargetsAreBuiltOnTheirFirstFrame()
	{
		Host.Reset();
		foreach (LineRenderer line in new[] { InspectorSpring<scpMultiLine>(), InspectorSpring<scpSpringWD>() })
		{
			Assert.Equal(22, line.positionCount);
			AssertCoil(line);
		}
	}

	[Fact]
	public void TrainModeFollowersMoveBehindTheLeader()
	{
		Host.Reset();
		PlatoonJob.Scene s = PlatoonJob.Build(new Args(new[] { "cars=3", "gap=6", "offset=10" }), E_MotionType.eTrain);
		PlatoonJob.Drive(s, 50f, 8f);
		float[] pks = Pks(s);
		for (int i = 1; i < pks.Length; i++) Assert.InRange(pks[i - 1] - pks[i], 5.8f, 6.6f);
	}

	[Theory]
	[InlineData(E_MotionType.eCar)]
	[InlineData(E_MotionType.eRigid)]
	public void CarModeNeverBacksAndRigidModeKeepsTheGap(E_MotionType mode)
	{
		Host.Reset();
		// With tl=false the springs object stays inactive, and no gap is given, so rigid mode is
		// checked against a gap of 8.
		PlatoonJob.Scene s = PlatoonJob.Build(new Args(new[] { "cars=3", "tl=false" }), mode);
		Assert.False(s.Springs.gameObject.activeSelf);
		float[] last = Pks(s);
		s.Speed.value = 60f;
		// 240 frames at speed 60, then 180 at 0. In car mode a follower's pfPkmTot may never drop
		// from one frame to the next. Rigid mode must hold the gap every frame.
		for (int f = 0; f < 420; f++)
		{
			if (f == 240) s.Speed.value = 0f;
			Host.Step(PlatoonJob.Dt);
			float[] now = Pks(s);
			for (int i = 1; i < now.Length; i++)
			{
				if (mode == E_MotionType.eCar) Assert.True(now[i] >= last[i]);
				else Assert.Equal(8f, now[i - 1] - now[i], 3);
			}
			last = now;
		}
		Assert.True(last[3] > 40f);
		// Without traffic lights the first follower wears one of the plain colour skins.
		Assert.Contains(Skin(s.Platoon[1]), new[] { "blue", "white", "black" });
	}

	[Fact]
	public void SpawnerChecksTargetAndClampsItsInputs()
	{
		Host.Reset();
		PlatoonJob.Scene s = PlatoonJob.Build(new Args(new string[0]), E_MotionType.eDamped, null, false);
		Assert.Equal(0, s.Cars.childCount);
		// The expected values after clamping are elasticity 5, zero objects and car offset 0.
		s.Spawner.vStartSpawner(-3, -5f, 0f, 99f, E_MotionType.eCar);
		Assert.Equal(5f, Inspector.Get<float>(s.Spawner, "gfSprElasticity"));
		Assert.Equal(0, Inspector.Get<int>(s.Spawner, "giNObjs"));
		Assert.Equal(0f, Inspector.Get<float>(s.Spawner, "gfCarOffset"));
	}

	[Fact]
	public void LanesSpawnBehindJoystickLeadersWithSpringsAndCollisions()
	{
		Host.Reset();
		SpawnerJob.Scene s = SpawnerJob.Build(new Args(new[] { "mode=eCar", "cars=2", "mass=700" }));
		Assert.Equal(4, s.Map.transform.childCount);
		Assert.False(Inspector.Get<bool>(s.Map, "gbActive"));
		Assert.Equal("oObj_002", Inspector.Get<Transform>(s.Cam2, "gtTarget").name);
		SpawnerJob.Drive(s, 4f, 0.6f, 0.2f);
		foreach (SpawnerJob.Lane lane in s.Lanes)
		{
			var cars = lane.Cars.GetComponentsInChildren<scnDmpFctFllwr>();
			Assert.Equal(2, cars.Length);
			Assert.InRange(lane.Leader.pfPkmTot - cars[0].pfPkmTot, 7.5f, 9f);
			// Every follower must be kinematic, still detect collisions, use a trigger box, and
			// carry the mass=700 argument.
			Assert.All(cars, c => Assert.True(c.GetComponent<Rigidbody>().isKinematic && c.GetComponent<Rigidbody>().detectCollisions && c.GetComponent<BoxCollider>().isTrigger && c.GetComponent<Rigidbody>().mass == 700f));
			Assert.Equal(2, lane.Springs.GetComponentsInChildren<scpMultiLine>().Count(m => m.GetComponent<LineRenderer>() != null));
			AssertCoil(lane.Springs.GetComponentInChildren<LineRenderer>(true));
		}
		// The first lane's leader ends more than 5 ahead of the second lane's.
		Assert.True(s.Lanes[0].Leader.pfPkmTot > s.Lanes[1].Leader.pfPkmTot + 5f);
		GameObject car = s.Lanes[0].Cars.GetChild(0).gameObject;
		Collider body = s.Lanes[0].Cars.GetChild(1).Find("Body").GetComponent<BoxCollider>();
		// A trigger contact alone leaves bAccident false. Only the collision event with a forward
		// normal sets it.
		Host.Trigger("OnTriggerEnter", car, body);
		Assert.False(kVars.pxTrfInc.bAccident);
		Host.Collide("OnCollisionEnter", car, Host.MakeCollision(body, Vector3.forward));
		Assert.True(kVars.pxTrfInc.bAccident);
	}

	[Fact]
	public void JamFoundWhenACarStopsAndReleasedWhenItMoves()
	{
		Host.Reset();
		TrafficJamJob.Scene s = TrafficJamJob.Build(new Args(new[] { "coins=12", "cars=3" }));
		PlatoonJob.Drive(s.Platoon, 40f, 10f);
		Assert.False(s.Led.gameObject.activeSelf);
		Assert.Equal("oCar_002", Inspector.Get<Transform>(s.Cam2, "gtTarget").name);
		Assert.False(kVars.pxTrfInc.bTrfJam);
		PlatoonJob.Drive(s.Platoon, 0f, 12f);
		Assert.True(kVars.pxTrfInc.bTrfJam);
		// Stopping for 12 raises the jam and takes racer 0 from the 12 coins it was given down to
		// 0. Moving again clears the jam and leaves bInRace false.
		Assert.Equal(0, kPlayerCtrlr.pkPlayer.axRacers[0].iCoins);
		PlatoonJob.Drive(s.Platoon, 40f, 4f);
		Assert.False(kVars.pxTrfInc.bTrfJam);
		Assert.False(kVars.pxTrfInc.bInRace);
	}
}
