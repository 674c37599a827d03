// Job `savez-example`: SaveZExample and scpLevelControler (scpLevelControler_Example.cs) on their buttons, kLevelControler's defaults,
// and an AnimationCurve saved through AnimationCurve_DirectConverter.
using System;
using System.Globalization;
using System.Linq;
using DORTAVIA;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds a demo scene with a SaveZExample and a scpLevelControler, gives each one menu button
	/// per action name, and presses the buttons by name so the two components save, load and delete
	/// items and a best score under shared PlayerPrefs keys. Run prints the stored text between
	/// clicks, so the output shows what one component wrote and what the other read back. It then
	/// calls kLevelControler's static setup. Next it saves an AnimationCurve built from the
	/// arguments through SaveZ, reads it back and compares Evaluate on both curves. It ends by
	/// loading items after their key was deleted.
	/// </summary>
	public static class SaveZExampleJob
	{
		/// <summary>
		/// Build looks up each name with GetMethod on both component types and invokes it with no
		/// arguments. Each name must therefore be a public, parameterless, non-overloaded method on
		/// both types. If a name is missing, m is null and the button throws only when it is
		/// clicked.
		/// </summary>
		static readonly string[] Actions = { "SaveItems", "LoadItems", "DeleteItems", "SerializeItems", "SaveTodayBestScore", "LoadTodayBestScore", "MakeTodayBestScoreExpired" };

		// The demo scene: each component with one button per action, named "<object>.<action>".
		public static (SaveZExample, scpLevelControler) Build()
		{
			SaveZExample example = new GameObject("SaveZExample").AddComponent<SaveZExample>();
			scpLevelControler controler = new GameObject("LevelControler").AddComponent<scpLevelControler>();
			foreach (MonoBehaviour c in new MonoBehaviour[] { example, controler })
				foreach (string action in Actions)
				{
					var m = c.GetType().GetMethod(action);
					// c and m are fresh variables in each foreach iteration, so every button
					// invokes its own method on its own component. Button names are built from the
					// GameObject names "SaveZExample" and "LevelControler", which Run's Click
					// calls must spell exactly.
					MenusKit.Btn(c.name + "." + action, null, () => m.Invoke(c, null));
				}
			// Without this step, Run would print example.items before either component has filled
			// them.
			Host.Step(1f / 60f); // Start: the default items
			return (example, controler);
		}

		// "time:value:inTangent:outTangent" keys separated by ','.
		public static AnimationCurve Curve(string keys, string pre, string post)
		{
			// Each comma-separated key is split on ':' and parsed with the invariant culture, so
			// "0.5" reads the same in every locale. Missing tangents become 0: "2:0.5:-1" gives
			// Keyframe(2, 0.5, -1, 0). A key with fewer than two numbers throws at f[1].
			var frames = keys.Split(',').Select(k => k.Split(':').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray())
				.Select(f => new Keyframe(f[0], f[1], f.Length > 2 ? f[2] : 0, f.Length > 3 ? f[3] : 0)).ToArray();
			// Enum.Parse<WrapMode> is case-sensitive and throws on any name that is not a WrapMode
			// member, so "pingpong" fails where "PingPong" works.
			return new AnimationCurve(frames) { preWrapMode = Enum.Parse<WrapMode>(pre), postWrapMode = Enum.Parse<WrapMode>(post) };
		}

		static string Items(CustomItem[] items)
		{
			return items == null ? "null" : string.Join("; ", items.Select(i => i.name + " " + i.category + " x" + i.count + " at " + i.position
				+ " [" + string.Join(",", i.arrayData) + "] " + string.Join(",", i.pricing.Select(p => p.Key + "=" + p.Value))));
		}

		static string Curve(AnimationCurve c)
		{
			return string.Join(" ", c.keys.Select(k => "(" + k.time + ":" + k.value + ":" + k.inTangent + ":" + k.outTangent + ")")) + " pre " + c.preWrapMode + " post " + c.postWrapMode;
		}

		[Job("savez-example")]
		static void Run(Args a)
		{
			var (example, controler) = Build();
			Console.WriteLine("SaveZExample items at start: " + Items(example.items));
			MenusKit.Click("SaveZExample.SerializeItems");
			MenusKit.Click("SaveZExample.SaveItems");
			Console.WriteLine("stored under " + SaveZExample.ItemsKey + ": " + SavesHost.Stored(SaveZExample.ItemsKey));
			// Clearing the controller's items first means that whatever is printed next can only
			// have come from LoadItems reading the key SaveZExample just wrote.
			controler.items = null;
			MenusKit.Click("LevelControler.LoadItems");
			Console.WriteLine("scpLevelControler loads the same key: " + Items(controler.items));

			// The best score is saved by the controller, loaded and expired by the example, then
			// loaded again by the controller, so this key crosses between the two components in
			// both directions.
			MenusKit.Click("LevelControler.SaveTodayBestScore");
			Console.WriteLine("stored under " + scpLevelControler.TodayBestScoreKey + ": " + SavesHost.Stored(scpLevelControler.TodayBestScoreKey));
			MenusKit.Click("SaveZExample.LoadTodayBestScore");
			MenusKit.Click("SaveZExample.MakeTodayBestScoreExpired");
			Console.WriteLine("after expiry: " + SavesHost.Stored(SaveZExample.TodayBestScoreKey) + ", this week's best " + SaveZ.LoadIn(SaveZExample.TodayBestScoreKey, 0, DateRange.ThisWeek)
				+ ", this month's " + SaveZ.LoadIn(SaveZExample.TodayBestScoreKey, 0, DateRange.ThisMonth));
			MenusKit.Click("LevelControler.LoadTodayBestScore");

			kLevelControler.vStart();
			Console.WriteLine("kLevelControler.vStart defaults: " + string.Join("; ", kLevelControler.plkLevel.Select(i => i.szName + " x" + i.iCount)));
			kLevelControler.vSerializeItems();

			// With the defaults the curve has keys at t = 0, 1 and 2 with values 0, 1 and 0.5,
			// uses PingPong before the first key and Loop after the last.
			AnimationCurve curve = Curve(a.Str("keys", "0:0:0:2,1:1:0:0,2:0.5:-1:0"), a.Str("pre", "PingPong"), a.Str("post", "Loop"));
			SaveZ.Save("curve", curve);
			Console.WriteLine("curve stored: " + SavesHost.Stored("curve"));
			AnimationCurve back = SaveZ.Load<AnimationCurve>("curve", null);
			Console.WriteLine("curve read back: " + Curve(back));
			// With the default keys, -0.25 lies before the first key and 2.75 after the last, so
			// these two probes exercise the pre and post wrap modes. The value 1.5 falls between
			// two keys and checks plain interpolation.
			foreach (float t in new[] { -0.25f, 1.5f, a.Float("t", 2.75f) })
				Console.WriteLine("Evaluate(" + t + "): saved " + curve.Evaluate(t) + ", read back " + back.Evaluate(t));

			Console.WriteLine("mistake: nothing saved ->");
			MenusKit.Click("SaveZExample.DeleteItems");
			MenusKit.Click("SaveZExample.LoadItems");
			Console.WriteLine("SaveZExample items after loading a deleted key: " + Items(example.items));
		}
	}
}
