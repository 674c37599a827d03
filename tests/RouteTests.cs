// Jobs `route`, `path` and `walker`: routes, paths and the walker through the scenes the example builds; then the waypoint selection rules.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using WP_Editor;
using Xunit;

public class RouteTests
{
	/// <summary>
	/// Sorts the scene's waypoints by piSerial. Route entries are serials, so this list can be
	/// indexed by them only while serials run 0 to n-1 without gaps, as they do in the built
	/// example scenes.
	/// </summary>
	static List<kWayPoint> Waypoints() { return Object.FindObjectsOfType<kWayPoint>().OrderBy(w => w.piSerial).ToList(); }
	/// <summary>
	/// Builds one forbidden turn from three waypoint serials: the one before, the one passed
	/// through and the one after.
	/// </summary>
	static kVarsWP.X_NoRoute NoRoute(int prev, int node, int next) { return new kVarsWP.X_NoRoute { iSerialPrev = prev, iSerialNode = node, iSerialNext = next }; }

	[Fact]
	public void RouteFollowsLinksToTheAskedLength()
	{
		Host.Reset();
		scpWPRoute route = RouteJob.Build(new Args(new[] { "length=400", "offset=0,1,0" }));
		List<kWayPoint> wps = Waypoints();
		List<int> r = route.pliMyRoute;
		// Each step of the route must follow a link, checked from the earlier waypoint's
		// connection list.
		for (int i = 1; i < r.Count; i++) Assert.Contains(wps[r[i]], wps[r[i - 1]].lkGetConnections());
		// With 60 m legs, 420 is seven legs, the first multiple of 60 not below the asked 400. Six
		// legs give only 360.
		Assert.Equal(420f, route.pfPathLength_m);
		// Each distance entry pairs the leg's own length with the running total. Entry 0 is (0, 0)
		// and entry i is (60, 60·i).
		Assert.Equal(Enumerable.Range(0, r.Count).Select(i => new Vector2(i == 0 ? 0f : 60f, 60f * i)), route.plv2WPDsts);
		// The offset of (0,1,0) is added to each waypoint's position, so a route point sits one
		// unit above its waypoint.
		Assert.Equal(wps[r[2]].transform.position + Vector3.up, route.v3GetWPPos(2));
		// The 72 m is measured along the whole route, and the search starts at index 1. Waypoint 1
		// sits at 60 m, so the point lies 12 m into the leg that ends at index 2. That gives wp =
		// 2 and par = 12, the distance past waypoint 1.
		Vector3 p = route.v3GetPathPosPar(1, 72f, out int wp, out float par);
		Assert.Equal((2, 12f), (wp, par));
		Assert.Equal(12f, Vector3.Distance(route.v3GetWPPos(1), p), 3);
	}

	[Fact]
	public void NextWaypointNeverTurnsBackNorTakesTheForbiddenTurn()
	{
		// Counts passes through node 5 that come from 4 or 6. This shows the node is still used
		// while the straight 4-5-6 turn is not.
		int throughForbiddenNode = 0;
		for (int seed = 0; seed < 20; seed++)
		{
			Host.Reset();
			// Twenty seeds with long routes make many random choices at nodes, which exercises the
			// forbidden-turn rule.
			List<int> r = RouteJob.Build(new Args(new[] { "seed=" + seed, "forbid=4-5-6", "length=1000" })).pliMyRoute;
			for (int i = 2; i < r.Count; i++)
			{
				// No immediate turn back: an entry never equals the one two places before it.
				Assert.NotEqual(r[i - 2], r[i]);
				// Sorting the neighbours rejects the forbidden turn in both directions, 4-5-6 and
				// 6-5-4.
				Assert.False(r[i - 1] == 5 && new[] { r[i - 2], r[i] }.OrderBy(s => s).SequenceEqual(new[] { 4, 6 }));
				if (r[i - 1] == 5 && (r[i - 2] == 4 || r[i - 2] == 6)) throughForbiddenNode++;
			}
		}
		Assert.True(throughForbiddenNode > 0);
	}

	[Fact]
	public void RouteEndsWhereEveryWayOnIsForbidden()
	{
		Host.Reset();
		// Forbids the turns 0-1-3 and 0-2-3 on a 2×2 grid with 60 m spacing. The route takes one
		// 60 m leg from the start and then has no allowed way on, so it stops short of 400 m.
		scpWPRoute route = RouteJob.NewRoute("Route", Vector3.zero, NoRoute(0, 1, 3), NoRoute(0, 2, 3));
		route.pkWPStart = RouteJob.Waypoints(route.transform, 2, 2, 60f)[0];
		route.vCreateRouteLength(400f);
		Assert.Equal(2, route.pliMyRoute.Count);
		Assert.Equal(60f, route.pfPathLength_m);
	}

	[Fact]
	public void ForbiddenTurnsAreEqualOnlyWithTheSameSerials()
	{
		// a and b hold the same serials in another order, so they must be equal with equal hashes.
		// c {1,1,2} and d {1,2,2} have the same distinct values but different repeats, so equality
		// here cannot be a plain set comparison. e repeats a single serial.
		kVarsWP.X_NoRoute a = NoRoute(1, 2, 3), b = NoRoute(3, 1, 2), c = NoRoute(1, 1, 2), d = NoRoute(1, 2, 2), e = NoRoute(1, 1, 1);
		Assert.True(a.Equals(b) && b.Equals(a));
		Assert.Equal(a.GetHashCode(), b.GetHashCode());
		Assert.False(c.Equals(d) || d.Equals(c));
		Assert.False(e.Equals(a) || a.Equals(e));
	}

	[Fact]
	public void RouteIsRebuiltFromSerialsInAnyOrder()
	{
		Host.Reset();
		scpWPRoute route = RouteJob.NewRoute("Route", Vector3.zero);
		List<kWayPoint> wps = RouteJob.Waypoints(route.transform, 4, 3, 60f);
		// Reverses the serials (s becomes 11 − s on the 4×3 grid), so list order and serial order
		// no longer agree.
		foreach (kWayPoint w in wps) w.piSerial = wps.Count - 1 - w.piSerial;
		route.pkWPStart = wps[0];
		route.vCreateRouteLength(400f);
		// Building a second time must replace the first route. The length, the distance list and
		// the line renderer all match the 300 m route.
		route.vCreateRouteLength(300f);
		List<int> r = route.pliMyRoute;
		Assert.Equal(300f, route.pfPathLength_m);
		Assert.Equal(r.Count, route.plv2WPDsts.Count);
		Assert.Equal(r.Count, GameObject.Find("RouteLine").GetComponent<LineRenderer>().positionCount);
		// Route entries are looked up by serial, not by list position.
		for (int i = 0; i < r.Count; i++) Assert.Equal(wps.Single(w => w.piSerial == r[i]).transform.position, route.v3GetWPPos(i));
	}

	[Fact]
	public void RouteLengthIsClampedAndADeadEndStopsIt()
	{
		Host.Reset();
		// A length of 10 is raised to 300. Below, 5000 is capped at 1000, and the route may
		// overshoot by less than one 60 m leg, hence up to 1059.
		Assert.Equal(300f, RouteJob.Build(new Args(new[] { "length=10" })).pfPathLength_m);
		Host.Reset();
		Assert.InRange(RouteJob.Build(new Args(new[] { "length=5000" })).pfPathLength_m, 1000f, 1059f);
		Host.Reset();
		// Waypoint 12 is a dead end, so the route holds only its start and has zero length.
		scpWPRoute stuck = RouteJob.Build(new Args(new[] { "start=12" }));
		Assert.Equal(new[] { 12 }, stuck.pliMyRoute);
		Assert.Equal(0f, stuck.pfPathLength_m);
	}

	[Fact]
	public void PointsPastTheEndAreZeroAndRemovalRecomputesDistances()
	{
		Host.Reset();
		scpWPRoute route = RouteJob.Build(new Args(new string[0]));
		int last = route.pliMyRoute.Count - 1;
		// A distance equal to the full length already counts as past the end. It gives the zero
		// vector and wp 0.
		Assert.Equal(Vector3.zero, route.v3GetPathPosTot(route.pfPathLength_m, out int wp, out float par));
		Assert.Equal(0, wp);
		// Searching from the last waypoint finds no leg to walk, so the result is zero and the
		// given index and distance come back unchanged.
		Assert.Equal(Vector3.zero, route.v3GetPathPosPar(last, 61f, out wp, out par));
		Assert.Equal((last, 61f), (wp, par));
		// The point after the last waypoint wraps to the first.
		Assert.Equal(route.v3GetWPPos(0), route.v3GetNextPoint(last));
		// Removal leaves four waypoints. Distances, total length and line points are all
		// recomputed: three 60 m legs make 180.
		route.vRemoveWPs(3);
		Assert.Equal(4, route.pliMyRoute.Count);
		Assert.Equal(180f, route.pfPathLength_m);
		Assert.Equal(new[] { Vector2.zero, new Vector2(60f, 60f), new Vector2(60f, 120f), new Vector2(60f, 180f) }, route.plv2WPDsts);
		Assert.Equal(4, GameObject.Find("RouteLine").GetComponent<LineRenderer>().positionCount);
	}

	[Fact]
	public void DestroyedWaypointIsUnlinkedFromItsNeighbours()
	{
		Host.Reset();
		// A 3×3 grid with 10 m spacing. The returned list also holds a tenth, one-way dead end at
		// index 9.
		List<kWayPoint> wps = RouteJob.Waypoints(new GameObject("Net").transform, 3, 3, 10f);
		Object.Destroy(wps[4].gameObject);
		// Destroy takes effect only when a frame runs, so the links are checked after stepping.
		Host.Step(0.02f);
		// The middle of the top row keeps only its row neighbours once the centre, 4, is gone.
		Assert.Equal(new[] { wps[0], wps[2] }, wps[1].lkGetConnections());
		Assert.DoesNotContain(wps[4], wps[3].lkGetConnections());
		Object.Destroy(wps[0].gameObject); // the dead end 9 links to 0 one way
		Host.Step(0.02f);
		Assert.Empty(wps[9].lkGetConnections());
	}

	[Fact]
	public void PathTurnsDistancesIntoPoints()
	{
		Host.Reset();
		scpPath path = RouteJob.BuildPath(new Args(new[] { "offset=0,2,0" }));
		// Building a path registers it as the scene's single scpPath instance.
		Assert.Same(path, Singleton<scpPath>.Instance);
		// Legs of 100, 150 and 150 m give running totals of 100, 250 and 400.
		Assert.Equal(new[] { Vector2.zero, new Vector2(100f, 100f), new Vector2(150f, 250f), new Vector2(150f, 400f) }, path.plv2WPDsts);
		// At 180 m the point is 80 m past waypoint 1 (at 100 m), on the leg ending at waypoint 2.
		// It sits 80 along z, raised by the 2 m offset.
		Assert.Equal(new Vector3(100f, 2f, 80f), path.v3GetPathPosTot(180f, out int wp, out float par));
		Assert.Equal((2, 80f), (wp, par));
		// The distance is again a total from the path's start. 105 m is 5 m past waypoint 1, and
		// the search begins at index 1.
		Assert.Equal(new Vector3(100f, 2f, 5f), path.v3GetPathPosPar(1, 105f, out wp, out par));
		Assert.Equal((2, 5f), (wp, par));
		// The point after the last waypoint is the first one, carrying the offset.
		Assert.Equal(new Vector3(0f, 2f, 0f), path.v3GetNextPoint(3));
	}

	[Fact]
	public void WalkerTurnsAtEachWaypointUntilTheDeadEnd()
	{
		Host.Reset();
		// A walker with no route must not move, whatever time passes.
		scpMPathWalking lost = WalkerJob.NewWalker("Lost", null, 5f);
		Host.Frames(5, 0.1f);
		Assert.Equal(Vector3.zero, lost.transform.position);
		scpMPathWalking walker = WalkerJob.Build(new Args(new string[0]));
		var seen = new List<kWayPoint>();
		var inside = new HashSet<Collider>();
		// Caps the walk at 2400 steps of 0.05 s, which is 120 s. It stops early once the private
		// gbMove flag, read by reflection, turns false.
		for (int i = 0; i < 2400 && Inspector.Get<bool>(walker, "gbMove"); i++)
		{
			WalkerJob.Step(walker, 0.05f, inside);
			kWayPoint now = Inspector.Get<kWayPoint>(walker, "gxWPCurr");
			// Records each waypoint change once, which builds the sequence of waypoints the walker
			// turned at.
			if (seen.Count == 0 || seen[seen.Count - 1] != now) seen.Add(now);
		}
		for (int i = 1; i < seen.Count; i++) Assert.Contains(seen[i], seen[i - 1].lkGetConnections());
		for (int i = 2; i < seen.Count; i++) Assert.NotEqual(seen[i - 2], seen[i]);
		// The highest serial is the exit dead end. The walker must reach it and stop within 1 m of
		// it.
		kWayPoint exit = Waypoints().Last();
		Assert.Same(exit, seen.Last());
		Assert.True(Vector3.Distance(walker.transform.position, exit.transform.position) < 1f);
	}
}
