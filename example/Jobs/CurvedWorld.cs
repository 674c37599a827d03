// Job `curved-world`: scpShChangeCW collecting the curved-world materials and pushing the curve, scpSlFactor feeding it from the
// slider, scpHideWorld lowering and raising the buildings.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds a small world whose road and buildings use a curved-world shader and whose sky uses
	/// another, then drives it frame by frame and prints the results. Each script is added to an
	/// inactive object and given its fields through Set, so it wakes only once every reference is
	/// in place. Run moves the slider before the delayed material collection, waits for the curve
	/// script's pbEnded, then pushes a curve through scpSlFactor and reads _Curvature back from
	/// each curved renderer and from the sky. Last, it clicks a button bound to
	/// scpHideWorld.vSwapVisible twice, two seconds apart, and logs row heights and the LED between
	/// clicks.
	/// </summary>
	public static class CurvedWorldJob
	{
		public sealed class Scene { public scpShChangeCW curve; public scpSlFactor factor; public scpHideWorld hide; public Slider slider; public Renderer[] curved; public Renderer plain; public Transform[] rows; public Transform led; }

		/// <summary>
		/// Each piece gets its own new Material built from the shader found by name and named after
		/// the piece, so no two renderers share one.
		/// </summary>
		static Renderer Piece(string name, Transform parent, Vector3 at, string shader, string tag = "Untagged")
		{
			var go = new GameObject(name) { tag = tag };
			go.transform.SetParent(parent, false);
			go.transform.localPosition = at;
			var r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find(shader)) { name = name };
			return r;
		}

		// The world: a road and two rows of buildings in the curved-world shader, a sky in another; the slider, LED and the three scripts.
		public static Scene Build(Args a)
		{
			var s = new Scene();
			const string cw = "Custom/shCurvedWorld";
			// The road's renderer becomes the first entry of curved, ahead of every building.
			Transform road = Piece("Road", null, Vector3.zero, cw).transform;
			// The sky sits 50 units up under a different shader, and its _Curvature is printed
			// beside the curved ones after collection.
			s.plain = Piece("Sky", null, new Vector3(0f, 50f, 0f), "Skybox/Procedural");
			int per = a.Int("buildings", 2);
			s.rows = new[] { "BuildingsLeft", "BuildingsRight" }.Select(n => new GameObject(n).transform).ToArray();
			// With the default of 2 per row this makes Building00, Building10, Building01 and
			// Building11: side 0 at x -12, side 1 at x 12, each index 20 units further along z,
			// all tagged as buildings.
			for (int i = 0; i < per; i++)
				for (int side = 0; side < 2; side++) Piece("Building" + side + i, s.rows[side], new Vector3(side == 0 ? -12f : 12f, 0f, 20f * i), cw, kVars.SZ_tgBuilding);
			// Order is road, then every renderer under the left row, then the right; with 2 per
			// row that is 5 renderers, the order Curves prints in.
			s.curved = new[] { road.GetComponent<Renderer>() }.Concat(s.rows.SelectMany(r => r.GetComponentsInChildren<Renderer>())).ToArray();
			s.led = new GameObject("LED").transform;
			// PtTop stays at the origin and PtBottom goes depth units below it (12 by default);
			// scpHideWorld gets both as its points.
			Transform top = new GameObject("PtTop").transform, bottom = new GameObject("PtBottom").transform;
			bottom.position = new Vector3(0f, -a.Float("depth", 12f), 0f);

			GameObject ui = Host.Inactive("CurveUI");
			s.slider = ui.AddComponent<Slider>();
			// The range is symmetric about zero: with max 5 the slider runs from -5 to 5.
			s.slider.minValue = -a.Float("max", 5f); s.slider.maxValue = a.Float("max", 5f);
			// The curve script and scpSlFactor are both given this one slider; the delay argument
			// defaults to 2 s.
			s.curve = ui.AddComponent<scpShChangeCW>().Set("guislCurve", s.slider).Set("gfGetMatDelay", a.Float("delay", 2f));
			s.factor = ui.AddComponent<scpSlFactor>().Set("gscCWController", s.curve).Set("guislFactCW", s.slider);
			GameObject world = Host.Inactive("HideWorld");
			s.hide = world.AddComponent<scpHideWorld>().Set("gtLED", s.led).Set("gatTargets", s.rows).Set("gatPoints", new[] { top, bottom })
				.Set("gscChShader", s.curve).Set("gatxFronts", new[] { "brick", "glass", "stone" }.Select(n => new Texture2D(2, 2) { name = n }).ToArray())
				.Set("giTxId", a.Int("front", 1)).Set("gfSpeed", a.Float("speed", 4f));
			// UI is activated before the world, so the curve script wakes ahead of scpHideWorld,
			// which holds a reference to it.
			ui.SetActive(true);
			world.SetActive(true);
			return s;
		}

		/// <summary>
		/// Reads _Curvature from each curved renderer's material in road-then-rows order, with at
		/// most two decimals.
		/// </summary>
		static string Curves(Scene s) { return string.Join(",", s.curved.Select(r => r.material.GetFloat("_Curvature").ToString("0.##"))); }
		/// <summary>
		/// Shown or hidden comes from the left row's active flag alone; the LED is reported by its
		/// object's active flag.
		/// </summary>
		static string Heights(Scene s) { return string.Join(",", s.rows.Select(r => r.position.y.ToString("0.0"))) + (s.rows[0].gameObject.activeSelf ? " shown" : " hidden") + ", LED " + (s.led.gameObject.activeSelf ? "on" : "off"); }

		[Job("curved-world")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			Host.Step(0.25f);
			// The slider moves a quarter second in, so the print below shows the curve before
			// materials are collected.
			s.slider.value = a.Float("early", 1.5f);
			Host.Step(0.25f);
			Console.WriteLine($"t={Time.time:0.00} s slider {s.slider.value} before collection: pfCurve {s.curve.pfCurve}, materials collected {s.curve.pbEnded}, _Curvature {Curves(s)}");
			while (!s.curve.pbEnded) Host.Step(0.25f);
			// Collection has ended here, after stepping in quarter seconds until pbEnded turned
			// true.
			Host.Frames(2, 0.25f);
			Console.WriteLine($"t={Time.time:0.00} s collected: slider {s.slider.value}, pfCurve {s.curve.pfCurve}, _Curvature {Curves(s)}, sky {s.plain.material.GetFloat("_Curvature")}");
			// Called directly with -2.5 by default; the print then shows where the slider ended up
			// and each material's value.
			s.factor.vSetCrvFactor(a.Float("curve", -2.5f));
			Host.Frames(2, 0.25f);
			Console.WriteLine($"vSetCrvFactor({a.Float("curve", -2.5f)}): slider {s.slider.value}, _Curvature {Curves(s)}");

			// Front is the main texture name on the first renderer of the left row.
			Console.WriteLine("buildings (front " + s.rows[0].GetComponentInChildren<Renderer>().material.mainTexture.name + "), y of each row:");
			Button swap = new GameObject("BtBuildings").AddComponent<Button>();
			// The swap goes through the button's onClick, the same path a press takes.
			swap.onClick.AddListener(s.hide.vSwapVisible);
			// Five samples one second apart (4 frames of 0.25 s) before any click.
			for (int i = 0; i < 5; i++) { Console.WriteLine($"  t={Time.time:0.00} {Heights(s)}"); Host.Frames(4, 0.25f); }
			Console.WriteLine("  button: swap visible");
			swap.onClick.Invoke();
			for (int i = 0; i < 2; i++) { Host.Frames(4, 0.25f); Console.WriteLine($"  t={Time.time:0.00} {Heights(s)}"); }
			Console.WriteLine("  mistake: swap again while moving -> ignored");
			// This second click comes two seconds (8 quarter-second frames) after the first.
			swap.onClick.Invoke();
			for (int i = 0; i < 3; i++) { Host.Frames(4, 0.25f); Console.WriteLine($"  t={Time.time:0.00} {Heights(s)}"); }
		}
	}
}
