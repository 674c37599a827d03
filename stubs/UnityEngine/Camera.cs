// Stand-in for the Unity engine (UnityEngine): Camera with real perspective and orthographic projection, written from the scripts' calls.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Looks down its transform's +Z; screen origin bottom-left; a point's z is its distance along forward.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f; // vertical, degrees
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f; // half the view height in world units
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.471f, 0.02f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f); // viewport, fractions of the target

		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		// Half extents of the view at distance z along forward.
		Vector2 HalfView(float z)
		{
			float halfH = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(halfH * aspect, halfH);
		}
		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = ToLocal(position);
			Vector2 half = HalfView(p.z);
			return new Vector3((p.x / half.x + 1f) * 0.5f, (p.y / half.y + 1f) * 0.5f, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float vx = (position.x - r.x) / r.width * 2f - 1f, vy = (position.y - r.y) / r.height * 2f - 1f;
			Vector2 half = HalfView(position.z);
			return transform.position + transform.rotation * new Vector3(vx * half.x, vy * half.y, position.z);
		}
		// From the near plane: through the eye in perspective, along forward when orthographic.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}

		// Renders nothing but the clear: the target is filled with the background colour.
		public void Render()
		{
			Geometry.Send(gameObject, "OnPreRender", true);
			if (targetTexture != null && (clearFlags == CameraClearFlags.Skybox || clearFlags == CameraClearFlags.SolidColor))
				for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = backgroundColor;
			Geometry.Send(gameObject, "OnPostRender", true);
		}

		// Whether a world box is inside the view volume (no corner-free plane separates them).
		internal bool Sees(Bounds b)
		{
			var local = new Vector3[8];
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 8; i++) local[i] = ToLocal(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
			float tanV = orthographic ? 0f : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), tanH = tanV * aspect;
			float oh = orthographic ? orthographicSize : 0f, ow = oh * aspect;
			bool allOutside(System.Func<Vector3, bool> test) => local.All(test);
			return !(allOutside(p => p.z < nearClipPlane) || allOutside(p => p.z > farClipPlane)
				|| allOutside(p => p.x > p.z * tanH + ow) || allOutside(p => p.x < -p.z * tanH - ow)
				|| allOutside(p => p.y > p.z * tanV + oh) || allOutside(p => p.y < -p.z * tanV - oh));
		}
	}
}
