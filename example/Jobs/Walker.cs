// Job `walker`: WP_Editor.scpMPathWalking walking a kWayPoint network over frames, turning at each waypoint it touches.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WP_Editor;

namespace Example
{
	public static class WalkerJob
	{
		// A walker with a trigger box; start is its inspector's start waypoint (may be none).
		public static scpMPathWalking NewWalker(string name, kWayPoint start, float speed)
		{
			GameObject go = Host.Inactive(name);
			go.AddComponent<BoxCollider>();
			var walker = go.AddComponent<scpMPathWalking>();
			Inspector.Set(walker, "gxWPStart", start);
			walker.gfSpeed = speed;
			go.SetActive(true);
			return walker;
		}

		// The scene: the waypoint grid of `route`, with the dead-end waypoint reached one way from serial 0 and leading nowhere.
		public static scpMPathWalking Build(Args a)
		{
			UnityEngine.Random.InitState(a.Int("seed", 2));
			List<kWayPoint> wps = RouteJob.Waypoints(new GameObject("Waypoints").transform, a.Int("cols", 3), a.Int("rows", 3), a.Float("spacing", 30f));
			kWayPoint exit = wps[wps.Count - 1];
			exit.lkGetConnections().Clear();
			wps[0].lkGetConnections().Add(exit);
			return NewWalker("Walker", wps[Mathf.Clamp(a.Int("start", 4), 0, wps.Count - 1)], a.Float("speed", 10f));
		}

		// The physics engine's part: OnTriggerEnter when the walker's box starts to overlap a waypoint's trigger box.
		public static void Step(scpMPathWalking walker, float dt, HashSet<Collider> inside)
		{
			Host.Step(dt);
			Contacts.Track(walker.GetComponent<Collider>(), UnityEngine.Object.FindObjectsOfType<BoxCollider>().Where(c => c.isTrigger), inside,
				c => Host.Trigger("OnTriggerEnter", walker.gameObject, c));
		}

		[Job("walker")]
		static void Run(Args a)
		{
			Console.WriteLine("mistake: a walker with no start waypoint and no waypoints in the scene ->");
			scpMPathWalking lost = NewWalker("Lost", null, 5f);
			Host.Frames(10, 0.1f);
			Console.WriteLine("  after 1 s: position " + lost.transform.position + ", moving " + Inspector.Get<bool>(lost, "gbMove"));

			scpMPathWalking walker = Build(a);
			float dt = a.Float("dt", 0.05f), seconds = a.Float("seconds", 60f);
			var inside = new HashSet<Collider>();
			Host.Step(dt);
			kWayPoint target = Inspector.Get<kWayPoint>(walker, "gxWPCurr");
			Console.WriteLine("walker after one frame at " + walker.transform.position + " (start " + Inspector.Get<kWayPoint>(walker, "gxWPStart").name + "), speed " + walker.gfSpeed + " m/s, heading to " + target.name);
			for (float t = dt; t < seconds && Inspector.Get<bool>(walker, "gbMove"); t += dt)
			{
				Step(walker, dt, inside);
				kWayPoint now = Inspector.Get<kWayPoint>(walker, "gxWPCurr");
				if (now == target) continue;
				Console.WriteLine("  t=" + Time.time.ToString("0.00") + " s at " + walker.transform.position + " touched " + target.name + ", now heading to " + now.name);
				target = now;
			}
			Console.WriteLine("at t=" + Time.time.ToString("0.00") + " s: position " + walker.transform.position + ", moving " + Inspector.Get<bool>(walker, "gbMove") + ", heading to " + target.name);
		}
	}
}
