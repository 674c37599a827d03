// Job `shooter`: Player, Weapon, bullet, RedGuysSpawner and CameraFollow; the example gives the input and, as the physics engine, delivers the contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds a small shooter scene and plays it at 60 steps per second. Host supplies the input
	/// axes and the F key. Contacts does the physics engine's contact detection and sends
	/// OnCollisionEnter to both sides. Play records the instance id of every bullet and red guy it
	/// ever sees, so Report can compare those totals with the objects still present. Run walks,
	/// turns while holding F, releases, then removes the player and the spawner to see what the
	/// camera does with nothing to follow.
	/// </summary>
	public static class ShooterJob
	{
		// The demo scene: bullet and red guy prefabs, the player with its weapon in front, the spawner, the following camera.
		public static Player Build(Args a)
		{
			// Seeding UnityEngine.Random makes every draw the scene makes from it repeat between
			// runs with the same seed.
			UnityEngine.Random.InitState(a.Int("seed", 3));
			GameObject shot = Host.Prefab("Bullet");
			shot.transform.localScale = Vector3.one * 0.3f;
			shot.AddComponent<BoxCollider>();
			// Of the objects built here, only the bullet has a Rigidbody. Contacts skips pairs
			// where neither side has one, so bullets collide with the player and red guys, while
			// the player and red guys never collide with each other.
			shot.AddComponent<Rigidbody>().useGravity = false;
			shot.AddComponent<bullet>().spped = a.Float("bullet-speed", 20f);
			GameObject red = Host.Prefab("RedGuy");
			red.tag = "redguy";
			red.AddComponent<BoxCollider>();

			GameObject p = new GameObject("Player") { tag = "Player" };
			p.AddComponent<BoxCollider>();
			Player player = p.AddComponent<Player>();
			player.speed = a.Float("speed", 5f);
			player.rotateSpeed = a.Float("rotate-speed", 90f);
			// The weapon stays inactive until bullet and fireTime are set, and it sits one unit in
			// front of the player.
			GameObject w = Host.Inactive("Weapon", p.transform);
			w.transform.localPosition = new Vector3(0f, 0f, 1f);
			Weapon weapon = w.AddComponent<Weapon>();
			weapon.bullet = shot;
			weapon.fireTime = a.Float("fire-time", 0.1f);
			w.SetActive(true);

			var spawner = new GameObject("RedGuysSpawner").AddComponent<RedGuysSpawner>();
			spawner.RedGuyPrefab = red;
			spawner.RedGuysNumber = a.Int("red-guys", 4);
			spawner.radius = a.Int("radius", 2);
			spawner.speed = a.Float("red-speed", 1.5f);
			GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0f, a.Float("camera-height", 10f), a.Float("camera-z", -6f));
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraFollow>();
			return player;
		}

		// The physics engine's part: colliders whose boxes start to overlap (one side with a Rigidbody) get OnCollisionEnter, both of them.
		public static void Contacts(HashSet<(int, int)> touching)
		{
			Collider[] all = UnityEngine.Object.FindObjectsOfType<Collider>();
			// Comparing instance ids visits each unordered pair once. touching remembers every
			// pair already reported and is never emptied, so a pair gets one OnCollisionEnter
			// however many frames it overlaps, and none if it separates and meets again. bounds
			// are axis-aligned boxes, so rotated colliders count as touching whenever their
			// enclosing boxes meet.
			foreach (Collider x in all)
				foreach (Collider y in all.Where(y => x.GetInstanceID() < y.GetInstanceID() && (x.attachedRigidbody != null || y.attachedRigidbody != null)))
					if (x.bounds.Intersects(y.bounds) && touching.Add((x.GetInstanceID(), y.GetInstanceID())))
					{
						// v is x's velocity minus y's, with a missing Rigidbody counted as zero.
						// x's collision gets y and v, and y's gets x and -v. A bullet moving at
						// (0,0,20) into a red guy that has no body therefore sees v = (0,0,20),
						// and the red guy sees (0,0,-20).
						Vector3 v = (x.attachedRigidbody?.velocity ?? Vector3.zero) - (y.attachedRigidbody?.velocity ?? Vector3.zero);
						Host.Collide("OnCollisionEnter", x.gameObject, Host.MakeCollision(y, v));
						Host.Collide("OnCollisionEnter", y.gameObject, Host.MakeCollision(x, -v));
					}
		}

		// Frames for `seconds` with physics contacts; counts the bullets and red guys that appeared.
		public static void Play(float seconds, HashSet<(int, int)> touching, HashSet<int> bullets, HashSet<int> reds)
		{
			// t advances by 1/60, so Play(2) runs about 120 frames. Accumulated float error can
			// add one more, and Play(0.1) runs six or seven frames.
			for (float t = 0f; t < seconds; t += 1f / 60f)
			{
				Host.Step(1f / 60f);
				Contacts(touching);
				foreach (bullet b in UnityEngine.Object.FindObjectsOfType<bullet>()) bullets.Add(b.GetInstanceID());
				foreach (GameObject r in GameObject.FindGameObjectsWithTag("redguy")) reds.Add(r.GetInstanceID());
			}
		}

		[Job("shooter")]
		static void Run(Args a)
		{
			Player player = Build(a);
			Transform cam = Camera.main.transform;
			var touching = new HashSet<(int, int)>();
			var bullets = new HashSet<int>();
			var reds = new HashSet<int>();
			void Report(string what) => Console.WriteLine($"{what}: player at {player.transform.position} facing {player.transform.eulerAngles.y:F0} deg, camera at {cam.position}, "
				+ $"bullets fired {bullets.Count} (flying {UnityEngine.Object.FindObjectsOfType<bullet>().Length}), red guys spawned {reds.Count}, alive {GameObject.FindGameObjectsWithTag("redguy").Length}");

			Play(0.1f, touching, bullets, reds);
			Report("start");
			Host.SetAxis("Vertical", a.Float("vertical", 1f));
			Play(a.Float("walk", 2f), touching, bullets, reds);
			Report("walked (Vertical " + a.Float("vertical", 1f) + ")");
			Host.SetAxis("Vertical", 0f);
			Host.SetAxis("Horizontal", a.Float("horizontal", 1f));
			Host.SetKey(KeyCode.F, true);
			Play(a.Float("shoot", 4f), touching, bullets, reds);
			Report("turned (Horizontal " + a.Float("horizontal", 1f) + ") holding F");
			Host.SetAxis("Horizontal", 0f);
			Host.SetKey(KeyCode.F, false);
			Play(2.5f, touching, bullets, reds);
			Report("released");
			// The difference between spawned and alive red guys counts every red guy that has gone
			// for any reason, not only those hit by bullets.
			Console.WriteLine("red guys destroyed by bullets: " + (reds.Count - GameObject.FindGameObjectsWithTag("redguy").Length));

			UnityEngine.Object.Destroy(player.gameObject);
			UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<RedGuysSpawner>().gameObject);
			Vector3 before = cam.position;
			// Destroy applies at the end of the frame, and the ten frames after it give
			// CameraFollow time to run with the player gone.
			Host.Frames(10);
			Console.WriteLine("mistake: player gone, nothing to follow: camera stays " + (cam.position == before) + " at " + cam.position);
		}
	}
}
