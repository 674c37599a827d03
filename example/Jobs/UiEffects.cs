// Job `ui-effects`: scpBlinking, scpAutoReScale, scpChangeBlink, scpChangeBlinkSld, scpRetardEnable, scpTextEffect, scpAutoDestroy,
// scpAutoDestroyImg, scpBtOff, scpOnSliderChange, scpOnEnabled, scpRemoveSides, scpDebugMode, scpSharpText over frames (MEC Timing, coroutines).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.EffectsKit;

namespace Example
{
	public static class UiEffectsJob
	{
		/// <summary>
		/// SetParent with worldPositionStays false keeps the new object's local position, rotation
		/// and scale; a null parent leaves it at the scene root.
		/// </summary>
		static Transform Child(string name, Transform parent, params Type[] types) { var g = new GameObject(name, types); g.transform.SetParent(parent, false); return g.transform; }

		// The scene: a canvas holding one object per effect, a 3D box, debug renderers and a label under an orthographic main camera.
		public static Transform Build(Args a)
		{
			float delay = a.Float("delay", 0.5f);
			int blinks = a.Int("blinks", 3);
			// The MainCamera tag lets Camera.main find this camera, which the 4 s step uses to
			// change the orthographic size.
			var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
			cam.orthographic = true; cam.orthographicSize = a.Float("ortho", 5f);
			Transform root = new GameObject("Canvas", typeof(Canvas)).transform;

			Transform[] arrows = { Child("Arrow1", root), Child("Arrow2", root) };
			// The arguments after the parent pair inspector field names with their values.
			Add<scpBlinking>("Blink", root, "gatObjs", arrows, "gbVisible", a.Bool("visible", false), "gfDelay_s", delay, "giNum", blinks);
			var big = new Vector3(1.5f, 1.5f, 1f);
			Add<scpAutoReScale>("ReScale", root, "gv3LocalScale", big, "gfDelay_s", delay, "giNum", blinks);
			Add<scpChangeBlink>("ChangeBlink", root, "gv3LocalScale", big, "gfDelay_s", delay, "giNum", blinks);

			Transform hint = Child("Hint", root);
			var onSlider = Add<scpOnSliderChange>("Speed", root, "gatObjs", new[] { hint });
			// Forwards every slider value change to the script, so moving the slider reaches
			// vValueChangeCheck.
			onSlider.GetComponent<Slider>().onValueChanged.AddListener(v => onSlider.vValueChangeCheck());
			Add<scpChangeBlinkSld>("SpeedCue", root, "guislSldr", onSlider.GetComponent<Slider>(), "gv3LocalScale", big, "gfDelay_s", delay);

			// One star is built per delay, so "0,1,2" gives Star0 to Star2; a non-number entry
			// makes float.Parse throw.
			float[] delays = a.Str("delays", "0,1,2").Split(',').Select(float.Parse).ToArray();
			Add<scpRetardEnable>("Stars", root, "gatObjs", delays.Select((d, i) => Child("Star" + i, root)).ToArray(), "gafObjDelay_s", delays, "gfFrq", a.Float("tick", 0.5f));

			// Intro stays inactive until its texts and impact clip are set, and it is activated at
			// the end of this block.
			GameObject intro = Host.Inactive("Intro", root);
			intro.AddComponent<AudioSource>();
			// Each comma-separated entry becomes its own Text child, so "GO!,Ready" gives Text0
			// "GO!" and Text1 "Ready".
			Text[] texts = a.Str("texts", "GO!,Ready").Split(',').Select((s, i) => { var t = Child("Text" + i, root, typeof(Text)).GetComponent<Text>(); t.text = s; return t; }).ToArray();
			Inspector.Set(intro.AddComponent<scpTextEffect>(), "gauitxTexts", texts, "gxImpact", Host.MakeAudioClip("impact", 0.1f), "gfDelayChar_s", 0.2f, "gfDelayText_s", 1f);
			intro.SetActive(true);

			Add<scpAutoDestroy>("Toast", root, "gfDelay_s", a.Float("life", 1.5f));
			var ring = Child("Ring", root, typeof(RectTransform)).GetComponent<RectTransform>();
			ring.sizeDelta = new Vector2(10f, 10f);
			Add<scpAutoDestroyImg>("Burst", root, "gauirtElements", new[] { ring }, "gfSizeCfte", 1.2f, "giNIters", 3, "gfDelay_s", 0.2f);
			var popup = Add<scpBtOff>("Popup", root);
			popup.gameObject.AddComponent<Button>().onClick.AddListener(popup.vOff);
			Add<scpOnEnabled>("Tip", root);

			GameObject box = Host.Inactive("Box");
			// The sides string is given with the six sides in the order Up, Down, Left, Right,
			// Forward, Back.
			Inspector.Set(box.AddComponent<scpRemoveSides>(), "gatSides", "Up,Down,Left,Right,Forward,Back".Split(',').Select(s => Child(s, box.transform)).ToArray(), "gszSides", a.Str("sides", "101101"));
			box.SetActive(true);
			// The debug renderers and the label have no parent, so they sit at the scene root,
			// where GameObject.Find reaches them later.
			Add<scpDebugMode>("Debug", null, "gascRndrs", new Renderer[] { Child("Path", null, typeof(MeshRenderer)).GetComponent<Renderer>(), Child("Nodes", null, typeof(MeshRenderer)).GetComponent<Renderer>() }, "gbDebug", a.Bool("debug", false));
			Add<scpSharpText>("Label", null, "gascTextMesh", new[] { Child("LabelText", null, typeof(TextMesh)).GetComponent<TextMesh>() });
			return root;
		}

		/// <summary>
		/// Reads the object's Image colour, so it is only used on objects that carry an Image.
		/// </summary>
		static string Look(Transform t) { return t.localScale.x.ToString("0.0#") + Rgb(t.GetComponent<Image>().color); }

		[Job("ui-effects")]
		static void Run(Args a)
		{
			Transform root = Build(a);
			// Finds a child of the canvas by name; it gives null once the child has been
			// destroyed, which the Ring probe relies on.
			Transform F(string name) { return root.Find(name); }
			var slider = F("Speed").GetComponent<Slider>();
			var texts = F("Intro").GetComponent<scpTextEffect>();
			var label = GameObject.Find("LabelText").GetComponent<TextMesh>();
			float move = a.Float("move", 3f);
			// Each Add names a value sampled during the run, and each Do schedules an action at a
			// time in seconds. The star and text probes only look at indices 0 to 8, so extra
			// delays or texts beyond nine are not shown. The pointer goes down before the slider
			// value changes and comes up half a second later.
			new Watch()
				.Add("scpBlinking Arrow1", () => On(F("Arrow1").gameObject))
				.Add("scpAutoReScale", () => Look(F("ReScale")))
				.Add("scpChangeBlink", () => Look(F("ChangeBlink")))
				.Add("scpChangeBlinkSld", () => Look(F("SpeedCue")) + " " + kVars.peGameState)
				.Add("scpOnSliderChange Hint", () => On(F("Hint").gameObject))
				.Add("scpRetardEnable Star0..", () => string.Concat(Enumerable.Range(0, 9).Select(i => F("Star" + i)).Where(t => t != null).Select(t => t.gameObject.activeSelf ? "1" : "0")))
				.Add("scpTextEffect", () => string.Join("/", Enumerable.Range(0, 9).Select(i => F("Text" + i)).Where(t => t != null).Select(t => t.gameObject.activeSelf ? t.GetComponent<Text>().text : "-")) + " shots " + Host.PlayedSounds.Count)
				.Add("scpAutoDestroy Toast", () => On(GameObject.Find("Toast")))
				.Add("scpAutoDestroyImg Ring", () => F("Ring") == null ? "gone" : F("Ring").GetComponent<RectTransform>().sizeDelta.x.ToString("0.#"))
				.Add("scpBtOff Popup", () => On(F("Popup").gameObject))
				.Add("scpOnEnabled Tip", () => On(F("Tip").gameObject))
				.Add("scpSharpText font/char", () => label.fontSize + "/" + label.characterSize.ToString("0.###"))
				.Do(1f, () => F("Popup").GetComponent<Button>().onClick.Invoke())
				.Do(2f, () => F("Tip").gameObject.SetActive(false))
				.Do(2.5f, () => F("Tip").gameObject.SetActive(true))
				.Do(move, () => { F("Speed").GetComponent<scpOnSliderChange>().OnPointerDown(new PointerEventData(null)); slider.value = a.Float("speed", 0.6f); })
				.Do(move + 0.5f, () => F("Speed").GetComponent<scpOnSliderChange>().OnPointerUp(new PointerEventData(null)))
				.Do(4f, () => Camera.main.orthographicSize = a.Float("ortho2", 10f))
				.Run(a.Float("seconds", 8f), 0.1f)
				.Print();
			Console.WriteLine("(the 'ERROR no scpUIManager' lines come from scpChangeBlinkSld's vRun resetting the race: this scene has no HUD)");
			Transform box = GameObject.Find("Box").transform;
			// GetComponentsInChildren(true) also returns inactive sides, so turned-off ones print
			// as 0; the parent check drops the box itself and any deeper children.
			Func<string> show = () => string.Concat(box.GetComponentsInChildren<Transform>(true).Where(t => t.parent == box).Select(t => t.gameObject.activeSelf ? "1" : "0"));
			Console.WriteLine("scpRemoveSides \"" + a.Str("sides", "101101") + "\" -> sides on: " + show());
			// A string shorter than the six sides reaches only as many sides as it has characters.
			box.GetComponent<scpRemoveSides>().vSetSides("01");
			Console.WriteLine("mistake: vSetSides(\"01\"), shorter than the sides -> " + show() + " (only the first two set)");
			Console.WriteLine("scpDebugMode renderers enabled: " + GameObject.Find("Path").GetComponent<Renderer>().enabled + "," + GameObject.Find("Nodes").GetComponent<Renderer>().enabled);
			Console.WriteLine("mistake: scpRetardEnable with 2 objects and 1 delay ->");
			// The two objects get only one delay between them; whatever the script does with the
			// mismatch is printed as it happens.
			Add<scpRetardEnable>("BadStars", root, "gatObjs", new[] { Child("S1", root), Child("S2", root) }, "gafObjDelay_s", new[] { 1f });
		}
	}
}
