// Job `collision`: scpCarCollisions, scpCharCollisions, scpCarColls and scpSetSound: the player's car hits a traffic car and a walker; collisions counted, sound chosen, meshes dented, race ended.
using System;
using System.Linq;
using ElroTor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	public sealed class CrashScene
	{
		public StreetScene race;
		public BoxCollider other, walker, traffic;
		public scnDmpFctFllwr follower;
		public Camera orbit;

		// A traffic car: follower values with a body that collides, tagged tgBody, holding a mesh.
		static BoxCollider Car(string name, scpWPRoute route, out scnDmpFctFllwr f)
		{
			GameObject go = StreetScene.Obj(name, null, kVars.SZ_tgCar);
			f = go.AddComponent<scnDmpFctFllwr>();
			f.pscRoute = route;
			scpCarAnimatorCtr anim = go.AddComponent<scpCarAnimatorCtr>();
			Inspector.Set(anim, "gscAnimBody", go.AddComponent<Animator>());
			Inspector.Set(f, "gscAnimator", anim);
			GameObject b = StreetScene.Obj("Body", go.transform, kVars.SZ_tgBody);
			b.AddComponent<scpCarCollisions>().vSetParams(true, true, false, true);
			b.AddComponent<MeshFilter>().sharedMesh = StreetScene.Panel("TrafficMesh");
			return b.GetComponent<BoxCollider>();
		}

		public static CrashScene Build(Args a)
		{
			StreetScene.Level(a);
			var s = new CrashScene { race = new StreetScene { ui = StreetScene.Hud(), route = StreetScene.Route() } };
			s.race.Player(a);
			s.race.route.vCreateRouteLength(300f);
			Host.RegisterScene("Main", () => StreetScene.Obj("MainRoot"));
			Host.RegisterScene("Garage", () => StreetScene.Obj("GarageRoot"));
			s.other = Car("oCar_001", s.race.route, out s.follower);
			GameObject old = StreetScene.Obj("oCar_002");
			s.traffic = old.AddComponent<BoxCollider>();
			old.AddComponent<scpCarColls>().vSetParams(true, true, false, true);
			GameObject w = StreetScene.Obj("Walker", StreetScene.Obj("Crossing").transform, kVars.SZ_tgObject, false);
			w.AddComponent<MeshFilter>().sharedMesh = StreetScene.Panel("WalkerMesh");
			w.AddComponent<scpCharCollisions>();
			s.walker = w.GetComponent<BoxCollider>();
			w.SetActive(true);
			GameObject snd = StreetScene.Obj("Sounds", null, null, false);
			Inspector.Set(snd.AddComponent<scpSetSound>(), "gaxSounds", a.Str("sounds", "none,crash,end").Split(',').Select(n => Host.MakeAudioClip(n, 1f)).ToArray());
			snd.SetActive(true);
			s.orbit = StreetScene.Add<scpCamRotateAround>("OrbitCam").GetComponent<Camera>();
			Host.Frames(2, 1f / 60f);
			return s;
		}

		// Dented vertices of a mesh and the largest move against the 5 x 5 panel it started as.
		public static string Dent(Collider c)
		{
			Vector3[] now = c.GetComponent<MeshFilter>().sharedMesh.vertices, was = StreetScene.Panel("").vertices;
			float[] moved = now.Select((v, i) => (v - was[i]).magnitude).ToArray();
			return moved.Count(m => m > 1e-4f) + "/" + moved.Length + " vertices moved, most " + moved.Max().ToString("0.000");
		}
		public static string Body(Collider c) { Rigidbody rb = c.GetComponent<Rigidbody>(); return c.name + "(kinematic " + rb.isKinematic + ", gravity " + rb.useGravity + ", detect " + rb.detectCollisions + ", trigger " + c.isTrigger + ")"; }
		// What the engine hands to each side when two colliders touch at a point, a's contact normal pointing along `normal`.
		public static void Hit(Collider a, Collider b, Vector3 point, Vector3 normal)
		{
			Host.Collide("OnCollisionEnter", a.gameObject, Host.MakeCollision(b, normal * 10f, Host.MakeContact(point, normal)));
			Host.Collide("OnCollisionEnter", b.gameObject, Host.MakeCollision(a, -normal * 10f, Host.MakeContact(point, -normal)));
		}
	}

	public static class CollisionJob
	{
		[Job("collision")]
		static void Run(Args a)
		{
			CrashScene s = CrashScene.Build(a);
			StreetScene r = s.race;
			r.Start();
			r.Drive(0f);
			Host.Frames(60, 1f / 60f);
			Vector3 at = r.body.transform.position;
			s.other.transform.root.position = at + new Vector3(0f, 0f, 0.5f);
			float kmh = r.car.pfDeltaSpeed_ms * 3.6f;
			CrashScene.Hit(r.body, s.other, at + new Vector3(0.5f, 0f, 0.5f), Vector3.back);
			Console.WriteLine("solid hit at " + kmh.ToString("0.0") + " km/h: traffic car " + CrashScene.Dent(s.other) + ", player " + CrashScene.Dent(r.body) + "; HUD " + StreetScene.Incidents(r.ui));
			CrashScene.Hit(r.body, s.traffic, at, Vector3.left);
			s.walker.transform.position = at + Vector3.right;
			CrashScene.Hit(r.body, s.walker, at + new Vector3(1f, 0f, 1f), Vector3.left);
			Console.WriteLine("hits on old traffic car and walker: walker " + CrashScene.Dent(s.walker) + "; sounds so far " + Host.PlayedSounds.Count + ", in race " + kVars.pxTrfInc.bInRace);

			Console.WriteLine("mistake: the car touches the road (tagged " + kVars.SZ_tgRoad + ") ->");
			GameObject road = StreetScene.Obj("Road", null, kVars.SZ_tgRoad);
			CrashScene.Hit(r.body, road.AddComponent<BoxCollider>(), at, Vector3.down);
			Console.WriteLine("  HUD " + StreetScene.Incidents(r.ui) + ", sounds " + Host.PlayedSounds.Count);

			Host.Trigger("OnTriggerEnter", r.body.gameObject, s.other);
			Host.Trigger("OnTriggerEnter", s.other.gameObject, r.body);
			Host.Trigger("OnTriggerEnter", r.body.gameObject, s.walker);
			Host.Trigger("OnTriggerEnter", s.walker.gameObject, r.body);
			Console.WriteLine("trigger crash: sounds " + string.Join(",", Host.PlayedSounds.Select(p => p.clip.name + "@" + p.position)) + "; " + CrashScene.Body(r.body) + " " + CrashScene.Body(s.other) + " " + CrashScene.Body(s.walker)
				+ "; followers on " + r.car.enabled + "/" + s.follower.enabled + ", player speed " + r.car.pfDeltaSpeed_ms + ", driving " + r.drive.pbActive + ", orbit camera at " + s.orbit.transform.position + "; HUD " + StreetScene.Incidents(r.ui));
			Host.Frames(130, 1f / 60f);
			Console.WriteLine("2 s later: scene " + SceneManager.GetActiveScene().name + ", garage built " + (GameObject.Find("GarageRoot") != null));
		}
	}
}
