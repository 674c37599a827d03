// Jobs `route` (scpWPRoute over kWayPoint children, kVarsWP) and `path` (scpPath): routes and paths built, then asked for points by distance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WP_Editor;

namespace Example
{
	/// <summary>
	/// Builds waypoint graphs, routes and paths from arguments and prints how they answer distance
	/// queries. Waypoints lays out a linked grid plus one dead end. NewRoute makes a route object
	/// with its fields set before activation, and Build places the grid under it and creates a
	/// route of a given length. The `route` job reads points by distance, trims the route, starts a
	/// second route at the dead end and destroys a waypoint. The `path` job adds points one by one
	/// to an scpPath and then asks for points inside and beyond it.
	/// </summary>
	public static class RouteJob
	{
		// Waypoints tagged "Waypoint" with trigger boxes, made in serial order (src finds them by tag and indexes them by serial):
		// a cols x rows grid of two-way links, then one dead-end waypoint whose only link leads back to serial 0.
		public static List<kWayPoint> Waypoints(Transform parent, int cols, int rows, float spacing)
		{
			var wps = new List<kWayPoint>();
			// The loop runs cols·rows+1 times. The last waypoint made is the dead end.
			for (int i = 0; i <= cols * rows; i++)
			{
				var go = new GameObject(kVarsWP.SZ_WP_name + i) { tag = kVarsWP.SZ_tgWaypoint };
				go.transform.SetParent(parent, false);
				// Grid waypoint i lies at column i % cols and row i / cols. With cols 4 and
				// spacing 60, waypoint 5 is at (60, 0, 60). The dead end is at (-spacing, 0, 0).
				go.transform.position = i < cols * rows ? new Vector3(i % cols * spacing, 0f, i / cols * spacing) : new Vector3(-spacing, 0f, 0f);
				go.AddComponent<BoxCollider>().isTrigger = true;
				var wp = go.AddComponent<kWayPoint>();
				wp.piSerial = i;
				wps.Add(wp);
			}
			// Links each waypoint both ways to its right and upper neighbours. A right neighbour
			// with j % cols == 0 begins the next row and is skipped, so with cols 4 waypoint 3
			// links to 7 but not to 4.
			for (int i = 0; i < cols * rows; i++)
				foreach (int j in new[] { i + 1, i + cols })
					if (j < cols * rows && (j == i + cols || j % cols != 0)) { wps[i].lkGetConnections().Add(wps[j]); wps[j].lkGetConnections().Add(wps[i]); }
			// The link is one-way: waypoint 0 gets no link back to the dead end.
			wps[cols * rows].lkGetConnections().Add(wps[0]);
			return wps;
		}

		// A route object as the scene holds it: a renderer, the route and a child holding its line; fields set before Awake.
		public static scpWPRoute NewRoute(string name, Vector3 offset, params kVarsWP.X_NoRoute[] noRoutes)
		{
			GameObject go = Host.Inactive(name);
			// The material is named after the route.
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = name + "Mat" };
			var route = go.AddComponent<scpWPRoute>();
			// The line holder is a root object named after the route plus "Line", which is how the
			// job later finds "RouteLine".
			Inspector.Set(route, "gtHolderWP", new GameObject(name + "Line").transform);
			Inspector.Set(route, "gv3Offset", offset);
			Inspector.Set(route, "glkWpNoRoute", noRoutes.ToList());
			go.SetActive(true);
			return route;
		}

		// The default scene: a route with its waypoint grid as children, a forbidden turn, created for a length from a start serial.
		public static scpWPRoute Build(Args a)
		{
			UnityEngine.Random.InitState(a.Int("seed", 3));
			// `forbid` holds previous, node and next serials separated by dashes. Fewer than three
			// parts throws.
			int[] f = a.Str("forbid", "0-1-2").Split('-').Select(int.Parse).ToArray();
			scpWPRoute route = NewRoute("Route", V3(a.Str("offset", "0,0.5,0")), new kVarsWP.X_NoRoute { iSerialPrev = f[0], iSerialNode = f[1], iSerialNext = f[2] });
			List<kWayPoint> wps = Waypoints(route.transform, a.Int("cols", 4), a.Int("rows", 3), a.Float("spacing", 60f));
			// The start serial is clamped to the list. The default 4 x 3 grid gives 13 waypoints,
			// so the start is limited to 0..12, and 12 is the dead end.
			route.pkWPStart = wps[Mathf.Clamp(a.Int("start", 0), 0, wps.Count - 1)];
			route.vCreateRouteLength(a.Float("length", 400f));
			return route;
		}

		/// <summary>
		/// Needs at least three comma-separated numbers, parsed with the current culture.
		/// </summary>
		public static Vector3 V3(string s) { float[] v = s.Split(',').Select(float.Parse).ToArray(); return new Vector3(v[0], v[1], v[2]); }
		/// <summary>
		/// Prints each (segment, running total) pair to at most one decimal.
		/// </summary>
		static string Table(List<Vector2> d) { return string.Join(" ", d.Select(v => "(" + v.x.ToString("0.#") + "," + v.y.ToString("0.#") + ")")); }

		[Job("route")]
		static void Run(Args a)
		{
			scpWPRoute route = Build(a);
			var line = GameObject.Find("RouteLine").GetComponent<LineRenderer>();
			Console.WriteLine("route from " + route.pkWPStart.name + ", forbidden turn " + a.Str("forbid", "0-1-2") + ", length asked " + a.Float("length", 400f) + " m");
			Console.WriteLine("  serials: " + string.Join(",", route.pliMyRoute) + "  length " + route.pfPathLength_m + " m");
			Console.WriteLine("  (segment, running total) per point: " + Table(route.plv2WPDsts));
			Console.WriteLine("  line: " + line.positionCount + " points, first " + line.GetPosition(0) + " (waypoint + offset), last " + line.GetPosition(line.positionCount - 1));
			foreach (float d in a.Str("at", "0,100,250").Split(',').Select(float.Parse))
			{
				Vector3 p = route.v3GetPathPosTot(d, out int wp, out float par);
				Console.WriteLine("  at " + d + " m: " + p + " on the segment to point " + wp + ", " + par + " m into it");
			}
			float over = a.Float("over", 12f);
			// Asks for a point that lies `over` metres past the end of point 1's segment, to show
			// a result spilling into the next segment.
			Vector3 q = route.v3GetPathPosPar(1, route.plv2WPDsts[1].x + over, out int nwp, out float npar);
			Console.WriteLine("  " + over + " m past point 1: " + q + ", now on segment " + nwp + " at " + npar + " m");
			Console.WriteLine("  next point after the last: " + route.v3GetNextPoint(route.pliMyRoute.Count - 1) + " (point 0)");
			int keep = a.Int("keep", 3);
			route.vRemoveWPs(keep);
			Console.WriteLine("  vRemoveWPs(" + keep + "): serials " + string.Join(",", route.pliMyRoute) + ", length " + route.pfPathLength_m + " m, line " + line.positionCount + " points, table " + Table(route.plv2WPDsts));
			route.vShowPath(false);
			Console.WriteLine("  vShowPath(false): line enabled " + line.enabled);

			// The dead end has the highest serial because Waypoints makes it last.
			kWayPoint dead = UnityEngine.Object.FindObjectsOfType<kWayPoint>().OrderBy(w => w.piSerial).Last();
			Console.WriteLine("mistake: a route started at the dead end " + dead.name + " (" + dead.lkGetConnections().Count + " link) ->");
			// This route has no offset and no forbidden turns, so it shows only the effect of a
			// start with a single link.
			scpWPRoute stuck = NewRoute("RouteStuck", Vector3.zero);
			stuck.pkWPStart = dead;
			stuck.vCreateRouteLength(500f);
			Console.WriteLine("  serials: " + string.Join(",", stuck.pliMyRoute) + ", length " + stuck.pfPathLength_m + " m");
			Console.WriteLine("  point 99: " + route.v3GetWPPos(99) + ", at 99999 m: " + route.v3GetPathPosTot(99999f, out int w0, out float p0) + " segment " + w0);

			// `near` is the removed waypoint's first link. First throws if no waypoint has the
			// serial given by `remove`.
			kWayPoint gone = UnityEngine.Object.FindObjectsOfType<kWayPoint>().First(w => w.piSerial == a.Int("remove", 5)), near = gone.lkGetConnections()[0];
			int links = near.lkGetConnections().Count;
			UnityEngine.Object.Destroy(gone.gameObject);
			// Destroy takes effect at the end of a frame, so the step has to run before the links
			// are counted again.
			Host.Step(0.02f);
			Console.WriteLine(gone.name + " destroyed: " + near.name + " links " + links + " -> " + near.lkGetConnections().Count + " (" + string.Join(",", near.lkGetConnections().Select(w => w.name)) + ")");
		}

		// The default path: points added one by one on the scene's scpPath.
		public static scpPath BuildPath(Args a)
		{
			// The path stays inactive until its offset is set.
			GameObject go = Host.Inactive("Path");
			var path = go.AddComponent<scpPath>();
			Inspector.Set(path, "gv3Offset", V3(a.Str("offset", "0,0,0")));
			go.SetActive(true);
			// Points are separated by semicolons and each point has comma-separated coordinates.
			foreach (string p in a.Str("points", "0,0,0;100,0,0;100,0,150;-50,0,150").Split(';')) path.vAddWP(V3(p));
			return path;
		}

		[Job("path")]
		static void RunPath(Args a)
		{
			// Checked before any path exists, so the singleton state can be compared before and
			// after the build.
			Console.WriteLine("before any path: Singleton<scpPath>.Instance is " + (Singleton<scpPath>.Instance == null ? "null" : "set"));
			scpPath path = BuildPath(a);
			var line = path.GetComponent<LineRenderer>();
			Console.WriteLine("Singleton<scpPath>.Instance is the path: " + (Singleton<scpPath>.Instance == path) + "; line " + line.positionCount + " points, width " + line.startWidth);
			Console.WriteLine("  (segment, running total) per point: " + Table(path.plv2WPDsts));
			foreach (float d in a.Str("at", "0,60,180,300").Split(',').Select(float.Parse))
			{
				Vector3 p = path.v3GetPathPosTot(d, out int wp, out float par);
				Console.WriteLine("  at " + d + ": " + p + " on the segment to point " + wp + ", " + par + " into it");
			}
			float over = a.Float("over", 5f);
			Vector3 q = path.v3GetPathPosPar(1, path.plv2WPDsts[1].x + over, out int nwp, out float npar);
			Console.WriteLine("  " + over + " past point 1: " + q + ", now on segment " + nwp + " at " + npar);
			// last is the index of the final point in the distance table.
			int last = path.plv2WPDsts.Count - 1;
			Console.WriteLine("  next point after point " + last + ": " + path.v3GetNextPoint(last) + "; point 1 at " + path.v3GetWPPos(1));
			path.vShowPath(false);
			Console.WriteLine("  vShowPath(false): line enabled " + line.enabled);
			Console.WriteLine("mistake: beyond the path ->");
			Console.WriteLine("  point 99: " + path.v3GetWPPos(99) + ", at 99999: " + path.v3GetPathPosTot(99999f, out int w0, out float p0) + " segment " + w0);
			// Goes past the last point, where the next-segment case has no segment to move on to.
			Vector3 end = path.v3GetPathPosPar(last, path.plv2WPDsts[last].x + over, out int ewp, out float epar);
			Console.WriteLine("  " + over + " past the last point: " + end + ", segment stays " + ewp + " at " + epar);
		}
	}
}
