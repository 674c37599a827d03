// Job `signals`: traffic lights cycling (scpBkObjTL, scpBkObjTS_TL), a speed sign (scpBkObjTS_SL), an animated sign (scpBkObjTS_Mix
// with scpAnimateSpriteSheet), a car's skins (scpCarSetSkin) and its animators (scpCarAnimatorCtr).
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds inactive traffic-light, sign and car objects and fills their private fields by name
	/// with Set. It activates all of them together and steps half a second so their start-up code
	/// runs. Every texture is a 4x4 placeholder with a distinct name, so printing a renderer's
	/// texture name tells which array and entry it shows. Run samples the light's lamps and the
	/// sign once a second. It then calls the speed sign, skin and car animator methods directly and
	/// prints textures and enabled flags after each call.
	/// </summary>
	public static class SignalsJob
	{
		/// <summary>
		/// Holds the components, renderers and animators that Run reads back after Build.
		/// </summary>
		public sealed class Scene { public scpBkObjTL light; public Renderer[] lamps; public scpBkObjTS_TL sign; public scpBkObjTS_SL speed; public scpBkObjTS_Mix mix; public scpAnimateSpriteSheet gif; public scpCarSetSkin skin; public scpCarAnimatorCtr car; public Animator body; public Animator[] wheels; }

		/// <summary>
		/// The prefix keeps the arrays apart, giving names such as "on_green", "off_green" and
		/// "sign_green".
		/// </summary>
		static Texture2D[] Textures(string prefix, params string[] names) { return names.Select(n => new Texture2D(4, 4) { name = prefix + n }).ToArray(); }
		static Renderer Lamp(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			var r = go.AddComponent<MeshRenderer>();
			// Each lamp gets its own material named after it, so renderers never share one.
			r.sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
			return r;
		}

		public static Scene Build(Args a)
		{
			var s = new Scene();
			// The green, yellow and red values go into x, y and z in that order. The light and the
			// sign are given this same vector.
			Vector3 frq = new Vector3(a.Float("green", 4f), a.Float("yellow", 1f), a.Float("red", 3f));
			GameObject tl = Host.Inactive("TrafficLight");
			s.lamps = new[] { "Green", "Yellow", "Red" }.Select(n => Lamp(n, tl.transform)).ToArray();
			// The `start` integer is cast straight to E_ModeTL, and a cast accepts any int whether
			// or not a member has that number.
			s.light = tl.AddComponent<scpBkObjTL>().Set("gascRndrs", s.lamps).Set("gacOn", Textures("on_", "green", "yellow", "red"))
				.Set("gacOff", Textures("off_", "green", "yellow", "red")).Set("gv3Frq", frq).Set("geTL", (kVars.E_ModeTL)a.Int("start", 0));

			GameObject ts = Host.Inactive("SignTL");
			s.sign = ts.AddComponent<scpBkObjTS_TL>().Set("gscRndr", Lamp("Face", ts.transform)).Set("gacTLs", Textures("sign_", "green", "yellow", "red")).Set("gv3Frq", frq);

			GameObject sl = Host.Inactive("SignSL");
			// Five textures named 100, 80, 60, 40 and other are given to the speed sign, and its
			// starting value is the `limit` integer cast to E_TS_SL.
			s.speed = sl.AddComponent<scpBkObjTS_SL>().Set("gscRndr", Lamp("Face", sl.transform)).Set("gatxSLs", Textures("sl_", "100", "80", "60", "40", "other"))
				.Set("geSL", (kVars.E_TS_SL)a.Int("limit", 60));

			GameObject mix = Host.Inactive("SignMix");
			// gbAutoStart is false, and the same sheet animator is handed to the mixed sign at 511
			// through gscGifAnimator. That sign also receives three gif textures and three
			// parameter vectors.
			s.gif = mix.AddComponent<scpAnimateSpriteSheet>().Set("gscRndr", Lamp("Screen", mix.transform)).Set("gbAutoStart", false);
			s.mix = mix.AddComponent<scpBkObjTS_Mix>().Set("gscGifAnimator", s.gif).Set("gatxGifs", Textures("gif_", "random", "train", "people"))
				.Set("gav4GifParams", new[] { new Vector4(2, 2, 4, 0), new Vector4(4, 2, 8, 1), new Vector4(3, 3, 6, 1) })
				.Set("geGif", Enum.TryParse(a.Str("gif", "eTrain"), out kVars.E_GifAnim g) ? g : kVars.E_GifAnim.eTrain);

			GameObject car = Host.Inactive("Car");
			s.body = car.AddComponent<Animator>();
			// Each of the four wheels is a child object with its own Animator, separate from the
			// body Animator on the car itself.
			s.wheels = Enumerable.Range(0, 4).Select(i => { var w = new GameObject("Wheel" + i); w.transform.SetParent(car.transform, false); return w.AddComponent<Animator>(); }).ToArray();
			s.skin = car.AddComponent<scpCarSetSkin>().Set("gscRndr", Lamp("Body", car.transform)).Set("giSkinId", a.Int("skin", 7))
				.Set("gatxSkins", Textures("skin_", "0", "1", "2", "3", "4")).Set("gatxSkinsTL", Textures("skinTL_", "green", "yellow", "red"));
			s.car = car.AddComponent<scpCarAnimatorCtr>().Set("gbAnimBody", a.Bool("body", true)).Set("gscAnimBody", s.body)
				.Set("gascAnimWheels", s.wheels).Set("gfWheelSpeed", a.Float("wheel", 0.5f));

			// All five objects are activated only after every field is set, so none of them wakes
			// with half its settings.
			foreach (GameObject go in new[] { tl, ts, sl, mix, car }) go.SetActive(true);
			Host.Step(0.5f);
			return s;
		}

		/// <summary>
		/// Reads the renderer's material rather than sharedMaterial and prints "none" when the
		/// material has no main texture.
		/// </summary>
		static string Tex(Renderer r) { return r.material.mainTexture?.name ?? "none"; }

		[Job("signals")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			int seconds = a.Int("seconds", 10);
			Console.WriteLine("t(s)  traffic light lamps         sign");
			for (int t = 0; t <= seconds; t++)
			{
				Console.WriteLine($"{Time.time,4:0.0}  {string.Join(" ", s.lamps.Select(Tex)),-27}  {Tex(s.sign.GetComponentInChildren<Renderer>())}");
				// Two frames of 0.5 s each put the printed rows one second apart. The loop prints
				// seconds + 1 rows, from t = 0 up to t = seconds.
				Host.Frames(2, 0.5f);
			}

			Renderer slFace = s.speed.GetComponentInChildren<Renderer>();
			Console.WriteLine("speed sign at start (limit " + a.Int("limit", 60) + "): " + Tex(slFace));
			// vSetSpeed is called with 80 and then with 55. None of the speed textures is named
			// 55, so the line after the second call shows what the face keeps.
			s.speed.vSetSpeed(a.Int("speed", 80));
			Console.WriteLine("speed sign vSetSpeed(" + a.Int("speed", 80) + "): " + Tex(slFace));
			Console.WriteLine("mistake: vSetSpeed(55) ->");
			s.speed.vSetSpeed(55);
			Console.WriteLine("speed sign still: " + Tex(slFace));

			Renderer screen = s.gif.GetComponentInChildren<Renderer>();
			Console.WriteLine("animated sign " + s.mix.Get("geGif") + ": " + screen.sharedMaterial.mainTexture.name + ", " + s.gif.Get("giColumns") + "x" + s.gif.Get("giRows")
				+ " cells at " + s.gif.gfFramesPerSecond + " fps, run once " + s.gif.Get("gbRunOnce") + ", cell offset now " + screen.sharedMaterial.GetTextureOffset("_MainTex"));

			Renderer body = s.skin.GetComponentInChildren<Renderer>();
			Console.WriteLine("car skin id " + a.Int("skin", 7) + " -> " + Tex(body));
			// eRed is set twice in a row so the output shows how a repeated mode is handled, then
			// eGreen, then eNone.
			foreach (kVars.E_ModeTL mode in new[] { kVars.E_ModeTL.eRed, kVars.E_ModeTL.eRed, kVars.E_ModeTL.eGreen, kVars.E_ModeTL.eNone })
			{
				s.skin.vSetSkinTL(mode);
				Console.WriteLine("  vSetSkinTL(" + mode + ") -> " + Tex(body));
			}
			Console.WriteLine("car animators: body " + s.body.enabled + ", wheels " + string.Join(",", s.wheels.Select(w => w.enabled)) + " (wheel speed " + s.car.Get("gfWheelSpeed") + ")");
			// Wheels are printed right after vSetAnimatorWheels(0) and again after one 0.1 s step,
			// which separates the call's own effect from what the component's next Update does.
			s.car.vSetAnimatorWheels(0f);
			Console.WriteLine("  vSetAnimatorWheels(0): wheels " + string.Join(",", s.wheels.Select(w => w.enabled)));
			Host.Step(0.1f);
			Console.WriteLine("  next frame's Update: wheels " + string.Join(",", s.wheels.Select(w => w.enabled)));
		}
	}
}
