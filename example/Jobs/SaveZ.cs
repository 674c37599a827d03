// Job `savez`: DORTAVIA.SaveZ over the FullSerializer replacement and PlayerPrefs: stored JSON, values read back, ranges by date, defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DORTAVIA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
	// What the save jobs share: the stored text and the lines src logs.
	public static class SavesHost
	{
		public static string Stored(string key) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "(no key)"; }

		// The lines src logs while `act` runs.
		public static List<string> Logged(Action act)
		{
			var lines = new List<string>();
			Application.LogCallback log = (text, stack, type) => lines.Add(text);
			Application.logMessageReceived += log;
			try { act(); } finally { Application.logMessageReceived -= log; }
			return lines;
		}
	}

	public static class SaveZJob
	{
		// The value as the game would hand it over: a whole number stays an int, anything else a string.
		public static object Value(string text) { return int.TryParse(text, out int i) ? (object)i : text; }

		public static SaveZ.Record Earlier(object value, int days) { return new SaveZ.Record { saveAt = DateTime.Now.AddDays(-days), data = value }; }

		// Each DateRange's answer for what is stored under key, `def` when out of range.
		public static string Ranges(string key, object def)
		{
			return string.Join(", ", Enum.GetValues(typeof(DateRange)).Cast<DateRange>().Select(r => r + "=" + Show(SaveZ.LoadIn(key, def, r))));
		}

		static string Show(object v) { return v == null ? "null" : v + " (" + v.GetType().Name + ")"; }

		[Job("savez")]
		static void Run(Args a)
		{
			string key = a.Str("key", "score");
			object value = Value(a.Str("value", "42"));
			string json = SaveZ.Serialize(value);
			Console.WriteLine("Serialize(" + Show(value) + ") = " + json);
			Console.WriteLine("Deserialize back: " + Show(value is int ? SaveZ.Deserialize<int>(json) : (object)SaveZ.Deserialize<string>(json)));

			SaveZ.Save(key, value);
			Console.WriteLine("Save: PlayerPrefs[" + key + "] = " + SavesHost.Stored(key));
			Console.WriteLine("Load: " + Show(value is int ? SaveZ.Load(key, -1) : (object)SaveZ.Load(key, "none")));

			string at = key + "_at";
			SaveZ.SaveAt(at, value);
			Console.WriteLine("SaveAt: PlayerPrefs[" + at + "] = " + SavesHost.Stored(at));
			Console.WriteLine("LoadIn just saved: " + Ranges(at, "default"));
			foreach (int days in a.Str("ago", "1,7,31,366").Split(',').Select(int.Parse))
			{
				SaveZ.Save(at, Earlier(value, days));
				Console.WriteLine("LoadIn saved " + days + " day(s) ago: " + Ranges(at, "default"));
			}

			SaveZ.Delete(key);
			Console.WriteLine("Delete: PlayerPrefs[" + key + "] = " + SavesHost.Stored(key));
			Console.WriteLine("mistake: Load of the missing key '" + key + "' with default -1 -> " + SaveZ.Load(key, -1) + ", LoadIn of a missing key -> " + SaveZ.LoadIn("nothing_saved", -1, DateRange.ThisYear));

			List<string> checks = SavesHost.Logged(SaveZ.TestSaveAt).Where(l => l == "True" || l == "False").ToList();
			Console.WriteLine("TestSaveAt checks (" + checks.Count + "): " + string.Join(" ", checks));
			Console.WriteLine("TestSaveNull logs: " + string.Join(" ", SavesHost.Logged(SaveZ.TestSaveNull)));
		}
	}
}
