// Stand-in for the Unity engine (UnityEngine): rendering data (materials, textures with real PNG output, meshes, renderers, lights, quality), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Keeps rendering state in plain memory rather than on a GPU. Materials hold named properties
	/// in dictionaries, and textures hold Color arrays, bottom row first, that ReadPixels fills
	/// from the active RenderTexture and EncodeToPNG turns into zlib-compressed PNG chunks checked
	/// with CRC-32. The first read of Renderer.material(s) or MeshFilter.mesh swaps the shared
	/// asset for a private copy tagged through its owner field, so later reads return that same
	/// copy. In EngineFixedUpdate a Renderer tests its world box against the enabled cameras,
	/// gathered once per frame, and messages its scripts only when its visibility changes.
	/// </summary>
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	// Shaders are looked up by name; the same name always gives the same Shader, so scripts can compare them.
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			if (name == null) return null;
			// Any non-null name gives a shader here, created on first use, unlike Unity's
			// Shader.Find, which returns null for a shader it cannot find.
			if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader { name = name };
			return s;
		}
	}

	// A material keeps every property the scripts set, by name.
	public class Material : Object
	{
		public Shader shader;
		internal Renderer owner; // the renderer whose own instance this is (see Renderer.material)
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.clear; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
	}

	// Pixels live in memory, row 0 at the bottom as in Unity.
	public class Texture : Object
	{
		internal int w, h;
		internal Color[] pixels = new Color[0];
		public int width { get { return w; } }
		public int height { get { return h; } }
		internal void Allocate(int width, int height)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture size must not be negative");
			w = width; h = height; pixels = new Color[width * height];
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipChain is ignored and only the full-size level exists, whereas Unity allocates a
		/// mipmap chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Allocate(width, height); format = textureFormat; }

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
		/// repeats them according to the texture's wrap mode, which is Repeat by default.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + " " + blockWidth + "x" + blockHeight + " in " + w + "x" + h + ")");
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(pixels, (y + j) * w + x, block, j * blockWidth, blockWidth);
			return block;
		}
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void Apply() { } // the pixels are already where reads find them

		// Copies a block of the active RenderTexture (black without one) to (destX, destY) of this texture.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			// When no RenderTexture is active, Unity reads from the screen. This stub has no
			// screen, so those pixels come out black.
			RenderTexture rt = RenderTexture.active;
			int sx = Mathf.RoundToInt(source.x), sy = Mathf.RoundToInt(source.y);
			for (int j = 0; j < Mathf.RoundToInt(source.height); j++)
				for (int i = 0; i < Mathf.RoundToInt(source.width); i++)
				{
					int rx = sx + i, ry = sy + j;
					bool inside = rt != null && rx >= 0 && ry >= 0 && rx < rt.w && ry < rt.h;
					SetPixel(destX + i, destY + j, inside ? rt.pixels[ry * rt.w + rx] : Color.black);
				}
		}

		// A real PNG: 8-bit RGB for RGB24, else RGBA; rows written top first.
		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.WriteByte(0); // filter: none
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
					if (alpha) raw.WriteByte(c.a);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			BigEndian(header, 0, (uint)w); BigEndian(header, 4, (uint)h);
			header[8] = 8; header[9] = (byte)(alpha ? 6 : 2); // bit depth, colour type; compression, filter, interlace stay 0
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			uint crc = Crc32.Update(Crc32.Update(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			BigEndian(tail, 0, crc);
			s.Write(head); s.Write(data); s.Write(tail);
		}
	}

	// CRC-32 (polynomial 0xEDB88320), for PNG chunks and Animator.StringToHash.
	internal static class Crc32
	{
		static readonly uint[] table = Build();
		static uint[] Build()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}
		internal static uint Update(uint crc, byte[] data, int start, int count)
		{
			for (int i = start; i < start + count; i++) crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	// A render target; Camera.Render clears it to the camera's background colour.
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; private set; }
		public RenderTexture(int width, int height, int depth) { Allocate(width, height); this.depth = depth; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; } // in pixels from the rect's bottom-left
		public float pixelsPerUnit { get; private set; } = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			if (texture == null) throw new ArgumentNullException(nameof(texture));
			if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
			{
				Debug.LogError("Could not create sprite: the rectangle " + rect + " lies outside the texture " + texture.width + "x" + texture.height);
				return null;
			}
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		internal MeshFilter owner; // the filter whose own instance this is (see MeshFilter.mesh)
		public Bounds bounds { get; set; }
		public int vertexCount { get { return verts.Length; } }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public int[] triangles
		{
			get { return (int[])tris.Clone(); }
			set
			{
				int[] t = value ?? new int[0];
				if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
				foreach (int i in t) if (i < 0 || i >= verts.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
				tris = (int[])t.Clone();
				RecalculateBounds();
			}
		}

		// Each vertex gets the sum of its triangles' face normals (cross products, so weighted by area), normalised.
		public void RecalculateNormals()
		{
			var n = new Vector3[verts.Length];
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = tris[i], b = tris[i + 1], c = tris[i + 2];
				Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
				n[a] += face; n[b] += face; n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}
		public void RecalculateBounds() { bounds = verts.Length == 0 ? new Bounds() : Geometry.Enclose(verts); }

		internal Mesh Copy(string copyName)
		{
			return new Mesh { name = copyName, verts = (Vector3[])verts.Clone(), norms = (Vector3[])norms.Clone(), uvs = (Vector2[])uvs.Clone(), tris = (int[])tris.Clone(), bounds = bounds };
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		// Reading mesh gives this filter its own copy the first time, so edits leave the shared mesh alone.
		public Mesh mesh
		{
			get
			{
				if (shared == null) shared = new Mesh { owner = this };
				else if (shared.owner != this) { shared = shared.Copy(shared.name + " Instance"); shared.owner = this; }
				return shared;
			}
			set { shared = value; if (value != null && value.owner == null) value.owner = this; }
		}
	}

	// Geometry helpers shared by renderers, colliders and cameras.
	internal static class Geometry
	{
		internal static Bounds Enclose(IEnumerable<Vector3> points)
		{
			bool first = true;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			foreach (Vector3 p in points)
			{
				if (first) { lo = hi = p; first = false; }
				else { lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p); }
			}
			var b = new Bounds();
			b.SetMinMax(lo, hi);
			return b;
		}
		// The world axis-aligned box around a local box of the transform (rotation and scale applied).
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			var corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				var s = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				corners[i] = t.TransformPoint(center + Vector3.Scale(s, size));
			}
			return Enclose(corners);
		}
		// Sends an engine message (OnBecameVisible, OnPostRender, ...) to the GameObject's scripts.
		internal static void Send(GameObject go, string method, bool enabledOnly)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (!enabledOnly || mb.isActiveAndEnabled) World.Message(mb, method);
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool wasVisible;
		static Camera[] cameras; // the enabled cameras, gathered once a frame
		static int camerasFrame = -1;
		internal static void ResetCameraCache() { cameras = null; camerasFrame = -1; }
		public bool enabled { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// Reading material(s) replaces each shared material by this renderer's own copy, made once.
		public Material material { get { return Own(0); } set { sharedMaterial = value; } }
		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Own(i); return (Material[])shared.Clone(); }
		}
		Material Own(int i)
		{
			if (i >= shared.Length || shared[i] == null) return null;
			if (shared[i].owner != this) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)", owner = this };
			return shared[i];
		}

		// World box: the mesh of a MeshFilter on the same object, else a point at the transform.
		public virtual Bounds bounds
		{
			get
			{
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				if (m == null) return new Bounds(transform.position, Vector3.zero);
				return Geometry.WorldBox(transform, m.bounds.center, m.bounds.size);
			}
		}

		// Visibility follows the enabled cameras' view volumes; changes send OnBecameVisible / OnBecameInvisible.
		internal override void EngineFixedUpdate(float dt)
		{
			bool visible = false;
			if (enabled)
			{
				if (camerasFrame != Time.frameCount) { cameras = Camera.allCameras; camerasFrame = Time.frameCount; }
				Bounds b = bounds;
				foreach (Camera c in cameras) if (c != null && c.Sees(b)) { visible = true; break; }
			}
			if (visible == wasVisible) return;
			wasVisible = visible;
			Geometry.Send(gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", false);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Vector2 size = sprite.rect.size / sprite.pixelsPerUnit, center = (sprite.rect.size * 0.5f - sprite.pivot) / sprite.pixelsPerUnit;
				return Geometry.WorldBox(transform, center, new Vector3(size.x, size.y, 0f));
			}
		}
	}

	// Positions are world points.
	public class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, Vector3.forward };
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, Math.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length) { Debug.LogError("LineRenderer.SetPosition index " + index + " out of bounds (" + points.Length + " positions)"); return; }
			points[index] = position;
		}
		public Vector3 GetPosition(int index) { return index >= 0 && index < points.Length ? points[index] : Vector3.zero; }
		public override Bounds bounds { get { return points.Length == 0 ? new Bounds(transform.position, Vector3.zero) : Geometry.Enclose(points); } }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
	}

	public class Font : Object { }

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	// Quality levels by name, with the current index kept.
	public static class QualitySettings
	{
		/// <summary>
		/// The level names are fixed here, whereas Unity takes them from the project's quality
		/// settings. The starting level is the last one in the list.
		/// </summary>
		static readonly string[] levels = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = levels.Length - 1;
		public static string[] names { get { return (string[])levels.Clone(); } }
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, levels.Length - 1); }
		public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level + 1); }
		public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level - 1); }
		internal static void Reset() { level = levels.Length - 1; antiAliasing = 0; vSyncCount = 1; }
	}

	// Editor-only drawing: nothing is drawn without the editor; the colour is kept.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
