// Stand-in for the Unity engine (UnityEngine): colliders, Rigidbody motion, collisions and raycasts against collider bounds, written from the scripts' calls.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// World box; the base shape is a point at the transform.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return Geometry.WorldBox(transform, center, size); } }
	}

	public class CharacterController : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;

		// A free body falls under Physics.gravity and moves by its velocity each fixed step.
		internal override void EngineFixedUpdate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	// What OnCollisionEnter receives: the other object and where they touched (built by Host.MakeCollision).
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		internal const int IgnoreRaycastLayer = 2;

		// Nearest collider box the ray enters within maxDistance; boxes holding the origin, disabled colliders and
		// the Ignore Raycast layer are skipped, as Unity's default query does.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || c.gameObject.layer == IgnoreRaycastLayer) continue;
				Rigidbody rb = c.attachedRigidbody;
				if (rb != null && !rb.detectCollisions) continue;
				Bounds b = c.bounds;
				if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
				Vector3 p = ray.GetPoint(d);
				hitInfo = new RaycastHit { point = p, distance = d, collider = c, normal = FaceNormal(b, p) };
				found = true;
			}
			return found;
		}
		// The outward normal of the box face nearest to a point on its surface.
		static Vector3 FaceNormal(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max, best = Vector3.up;
			float bestGap = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float gLo = Mathf.Abs(p[i] - lo[i]), gHi = Mathf.Abs(hi[i] - p[i]);
				if (gLo < bestGap) { bestGap = gLo; best = Vector3.zero; best[i] = -1f; }
				if (gHi < bestGap) { bestGap = gHi; best = Vector3.zero; best[i] = 1f; }
			}
			return best;
		}
	}
}
