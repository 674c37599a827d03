// Shared by the jobs ui-effects, sprites, meshes, runner and animators: inspector-style field setting and a change log over frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	public static class EffectsKit
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// A component on a new inactive object, its fields set, then activated (Awake, OnEnable) as a scene load does.
		public static T Add<T>(string name, Transform parent, params object[] pairs) where T : Component
		{
			GameObject go = Host.Inactive(name, parent);
			T c = Inspector.Set(go.AddComponent<T>(), pairs);
			go.SetActive(true);
			return c;
		}

		// Runs frames of dt for `seconds`: host input given once its time has come (before that frame), then every watched value that changed is logged.
		public sealed class Watch
		{
			readonly List<(string name, Func<string> read, List<string> log)> items = new List<(string, Func<string>, List<string>)>();
			readonly List<(float at, Action act)> input = new List<(float, Action)>();
			readonly Dictionary<string, string> last = new Dictionary<string, string>();
			public Watch Add(string name, Func<string> read) { items.Add((name, read, new List<string>())); return this; }
			readonly List<Action> after = new List<Action>();
			public Watch Do(float at, Action act) { input.Add((at, act)); return this; }
			public Watch Each(Action act) { after.Add(act); return this; } // after every frame, before sampling (e.g. physics contacts)
			public Watch Run(float seconds, float dt)
			{
				Sample();
				for (int n = Mathf.RoundToInt(seconds / dt), i = 0; i < n; i++)
				{
					foreach (var d in input.Where(d => d.at <= Time.time + dt * 0.01f).ToList()) { input.Remove(d); d.act(); }
					Host.Step(dt);
					after.ForEach(act => act());
					Sample();
				}
				return this;
			}
			void Sample()
			{
				foreach (var w in items)
				{
					string v;
					try { v = w.read(); } catch (Exception e) { v = e.GetType().Name; }
					if (last.TryGetValue(w.name, out string old) && old == v) continue;
					last[w.name] = v;
					w.log.Add(Time.time.ToString("0.##") + ":" + v);
				}
			}
			public void Print() { foreach (var w in items) Console.WriteLine(w.name + "  " + string.Join(" | ", w.log)); }
		}

		public static string On(GameObject go) { return go == null ? "gone" : go.activeSelf ? "on" : "off"; }
		public static string Rgb(Color c) { return "rgb(" + c.r.ToString("0.#") + "," + c.g.ToString("0.#") + "," + c.b.ToString("0.#") + ")"; }
		public static Texture2D Filled(string name, int w, int h, Func<int, int, Color> pixel)
		{
			var t = new Texture2D(w, h) { name = name };
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) t.SetPixel(x, y, pixel(x, y));
			return t;
		}
	}
}
