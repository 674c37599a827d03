// The host's part: builds in code the objects each job's scene would hold, runs frames, gives input and prints what the scripts computed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Example
{
	// Marks a job's entry: a static method taking the job's arguments.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JobAttribute : Attribute { public readonly string Name; public JobAttribute(string name) { Name = name; } }

	// key=value arguments, each read with its default.
	public sealed class Args
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();
		public Args(IEnumerable<string> args)
		{
			foreach (string a in args)
			{
				// Splits at the first '=', so "a=b=c" gives key "a" and value "b=c"; an entry with
				// no '=' or with '=' first is reported and skipped, and a repeated key keeps its
				// last value.
				int eq = a.IndexOf('=');
				if (eq > 0) values[a.Substring(0, eq)] = a.Substring(eq + 1);
				else Console.WriteLine("ignored argument '" + a + "' (expected key=value)");
			}
		}
		public string Str(string key, string def) { return values.TryGetValue(key, out string v) ? v : def; }
		/// <summary>
		/// A missing or unparsable value quietly gives the default, e.g. "kmh=fast" gives 40;
		/// numbers are read with the invariant culture, so the decimal mark is '.'.
		/// </summary>
		public int Int(string key, int def) { return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : def; }
		public float Float(string key, float def) { return values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : def; }
		/// <summary>
		/// bool.TryParse accepts only true or false in any letter case, so "1" gives the default.
		/// </summary>
		public bool Bool(string key, bool def) { return values.TryGetValue(key, out string v) && bool.TryParse(v, out bool b) ? b : def; }
	}

	public static class Program
	{
		// The jobs of JOBS.md, in its order.
		public static readonly string[] JobNames = {
			"savez", "savez-example", "level-items", "game-params", "player",
			"route", "path", "walker", "player-car", "joystick-car", "platoon", "spawner", "traffic-jam", "cameras",
			"street-events", "evaluate", "collision", "tachometer", "hud", "game", "race-end", "day-night", "camshot", "curved-world", "signals",
			"level-select", "garage", "rewards", "sound", "score", "utilities", "console",
			"ui-effects", "sprites", "meshes", "runner", "animators", "ads", "store", "settings-components", "shooter", "joystick" };

		public static Dictionary<string, MethodInfo> Jobs()
		{
			// Collects every static method marked with JobAttribute across the assembly; two jobs
			// with the same name make ToDictionary throw.
			return typeof(Program).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(m => m.IsDefined(typeof(JobAttribute))).ToDictionary(m => m.GetCustomAttribute<JobAttribute>().Name);
		}

		public static void Run(string job, params string[] args)
		{
			UnityEngine.Host.Reset();
			// Reset runs before every job so each one starts from an empty host; an exception
			// thrown inside the job comes out wrapped in a TargetInvocationException.
			Jobs()[job].Invoke(null, new object[] { new Args(args) });
		}

		public static int Main(string[] args)
		{
			// The invariant culture makes ToString("0.0") and float.Parse in the jobs use '.'
			// whatever the machine's settings.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			var jobs = Jobs();
			if (args.Length == 0 || args[0] == "list")
			{
				// Lists the jobs in JobNames order and marks those that have no method yet.
				foreach (string name in JobNames) Console.WriteLine(name + (jobs.ContainsKey(name) ? "" : "  (not yet available)"));
				return 0;
			}
			// Exit codes: 2 for an unknown job, 1 when the job throws, 0 otherwise.
			if (!jobs.ContainsKey(args[0])) { Console.WriteLine("unknown job '" + args[0] + "'; `list` shows the jobs"); return 2; }
			try { Run(args[0], args.Skip(1).ToArray()); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); return 1; }
			return 0;
		}
	}
}
