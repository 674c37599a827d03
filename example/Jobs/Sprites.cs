// Job `sprites`: scpAnimateSpriteSheet (started by itself, and by vSetGifParams as a sign does), scpFrames (sprites cut to frames, looping and run once), scpGifAnimator.
using System;
using System.Linq;
using UnityEngine;
using static Example.EffectsKit;

namespace Example
{
	/// <summary>
	/// Builds a small scene of quads that carry a sprite-sheet animator, a frame player fed by cut
	/// sprites, a GIF animator and a run-once frame player. It sets each component's fields from
	/// the job's arguments through Inspector.Set. Run then samples their materials over time and
	/// prints the results. Quad returns its object inactive, and Build activates all of them only
	/// after every field is set, so each component starts with its configuration in place. Run
	/// depends on Build's array order: 0 sheet, 1 sign, 2 looping frames, 3 GIF, 4 run-once frames.
	/// </summary>
	public static class SpritesJob
	{
		/// <summary>
		/// The atlas fill picks Tints[x / size % 3], so cells repeat red, green, blue. With size 8,
		/// pixel column 17 lies in cell 2 and is blue, and a fourth cell would be red again.
		/// </summary>
		static readonly Color[] Tints = { Color.red, Color.green, Color.blue };

		/// <summary>
		/// Each quad gets its own Material instance named after it, so one quad's scale, offset or
		/// texture changes leave the others alone. The texture may be null for components that
		/// supply one later. The returned object is still inactive.
		/// </summary>
		public static MeshRenderer Quad(string name, Texture2D texture)
		{
			GameObject go = Host.Inactive(name);
			var r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = name, mainTexture = texture };
			return r;
		}

		// The scene: a main camera looking at a sprite sheet, a sign, a frame player fed by an atlas of sprites, a GIF quad, and a second frame player that runs once.
		public static GameObject[] Build(Args a)
		{
			// The camera sits 10 units back on z, facing the quads at the origin; Run moves Frames
			// to x = 100 to take it out of this view.
			new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 0f, -10f);
			var sheet = Quad("Sheet", Filled("sheet", 12, 8, (x, y) => Color.white));
			// The sheet is a plain 12 x 8 white texture; the defaults are 3 columns, 2 rows, 5 fps
			// and run once.
			Inspector.Set(sheet.gameObject.AddComponent<scpAnimateSpriteSheet>(), "giColumns", a.Int("cols", 3), "giRows", a.Int("rows", 2), "gfFramesPerSecond", a.Float("fps", 5f), "gbRunOnce", a.Bool("once", true));
			var sign = Quad("Sign", null);
			// The sign has no texture and does not start by itself; Run starts it at 1 s through
			// vSetGifParams, which also hands it a texture.
			Inspector.Set(sign.gameObject.AddComponent<scpAnimateSpriteSheet>(), "gscRndr", sign, "gbAutoStart", false);

			// There are n cells of size x size pixels side by side, so the default n = 3 gives a
			// 24 x 8 atlas.
			int n = a.Int("sprites", 3), size = 8;
			Texture2D atlas = Filled("atlas", n * size, size, (x, y) => Tints[x / size % 3]);
			// Sprite i covers pixels i * size up to (i + 1) * size, with its pivot at the
			// bottom-left corner.
			var sprites = Enumerable.Range(0, n).Select(i => Sprite.Create(atlas, new Rect(i * size, 0, size, size), Vector2.zero)).ToList();
			sprites.Add(Sprite.Create(atlas, new Rect(n * size - 7.5f, 0f, 7.5f, size), Vector2.zero)); // cut at half a pixel: its pixel block overruns the atlas
			// With n = 3 the list holds four sprites, named cell0, cell1, cell2 and half-pixel.
			for (int i = 0; i < sprites.Count; i++) sprites[i].name = i < n ? "cell" + i : "half-pixel";
			// Both players share the same atlas and sprite list, but each gets its own array copy
			// from ToArray.
			GameObject Frames(string name, bool once)
			{
				var q = Quad(name, atlas);
				Inspector.Set(q.gameObject.AddComponent<scpFrames>(), "gaspImages", sprites.ToArray(), "gascRndrs", new Renderer[] { q }, "gfFramesPerSecond", a.Float("frames-fps", 5f), "gbRunOnce", once);
				return q.gameObject;
			}
			GameObject frames = Frames("Frames", false);

			var gif = Quad("Gif", null);
			Inspector.Set(gif.gameObject.AddComponent<scpGifAnimator>(), "gscRndr", gif, "giUvAnimationTileX", a.Int("tiles-x", 4), "giUvAnimationTileY", a.Int("tiles-y", 2), "gfFramesPerSecond", a.Float("gif-fps", 1f));
			// FramesOnce is built last so that it lands at index 4, which is where Run looks for
			// it.
			var all = new[] { sheet.gameObject, sign.gameObject, frames, gif.gameObject, Frames("FramesOnce", true) };
			foreach (GameObject go in all) go.SetActive(true);
			return all;
		}

		/// <summary>
		/// Returns the position of the renderer's current main texture within the component's
		/// gatxImages, or -1 when that texture is not in the array.
		/// </summary>
		public static int FrameIndex(scpFrames f) { return Array.IndexOf((Texture2D[])Inspector.Get(f, "gatxImages"), f.GetComponent<Renderer>().sharedMaterial.mainTexture); }

		[Job("sprites")]
		static void Run(Args a)
		{
			GameObject[] objs = Build(a);
			// M(i) is the shared material of Build's object i, so 0 is the sheet, 1 the sign and 3
			// the GIF.
			Material M(int i) { return objs[i].GetComponent<Renderer>().sharedMaterial; }
			var frames = objs[2].GetComponent<scpFrames>();
			// Scheduled actions: at 1 s the sign gets GIF parameters and a 4 x 4 yellow texture.
			// At the hide time (default 6 s) Frames jumps to x = 100, and it returns to the origin
			// 0.6 s later. The run length defaults to 8 s.
			new Watch()
				.Add("Sheet scale/offset", () => M(0).GetTextureScale("_MainTex") + " " + M(0).GetTextureOffset("_MainTex"))
				.Add("Sign texture/scale/offset", () => M(1).mainTexture?.name + " " + M(1).GetTextureScale("_MainTex") + " " + M(1).GetTextureOffset("_MainTex"))
				.Add("Frames index", () => FrameIndex(frames).ToString())
				.Add("FramesOnce index", () => FrameIndex(objs[4].GetComponent<scpFrames>()).ToString())
				.Add("Gif scale/offset", () => M(3).GetTextureScale("_MainTex") + " " + M(3).GetTextureOffset("_MainTex"))
				.Do(1f, () => objs[1].GetComponent<scpAnimateSpriteSheet>().vSetGifParams(new Vector4(2f, 2f, 2f, 1f), Filled("sign", 4, 4, (x, y) => Color.yellow)))
				.Do(a.Float("hide", 6f), () => objs[2].transform.position = new Vector3(100f, 0f, 0f))
				.Do(a.Float("hide", 6f) + 0.6f, () => objs[2].transform.position = Vector3.zero)
				.Run(a.Float("seconds", 8f), 0.1f)
				.Print();
			// For each texture the frame player made from the sprites, prints its size and the
			// colour of its bottom-right pixel, at column width - 1 and row 0.
			Console.WriteLine("scpFrames textures from sprites: " + string.Join(", ", ((Texture2D[])Inspector.Get(frames, "gatxImages")).Select(t => t.width + "x" + t.height + Rgb(t.GetPixel(t.width - 1, 0)))));
			Console.WriteLine("pfRunTimeInSeconds: Sheet " + objs[0].GetComponent<scpAnimateSpriteSheet>().pfRunTimeInSeconds + " s, Frames " + frames.pfRunTimeInSeconds + " s");
			Console.WriteLine("(Frames moved out of the camera's view at " + a.Float("hide", 6f) + " s and back 0.6 s later; the index waits while hidden)");
		}
	}
}
