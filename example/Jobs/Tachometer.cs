// Job `tachometer`: scpTachometer with scpFuelCons on the player's car driving the level: needles, wanted/recommended/limit speeds, fuel and consumption sliders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class TachometerJob
	{
		public static string Show(StreetScene s)
		{
			Transform t = s.tacho.transform;
			// Looks up each named child of the tachometer and formats its StreetScene.Angle with
			// one decimal, so every needle read below goes through the same lookup.
			Func<string, string> deg = n => StreetScene.Angle(t.Find(n)).ToString("0.0");
			Text wanted = t.Find("SpWanted").GetComponent<Text>();
			// pfDeltaSpeed_ms times 3.6 gives the km/h shown, e.g. 13.89 × 3.6 = 50.0; the fuel
			// and consumption sliders are reported by their needles' local y position.
			return "speed " + (s.car.pfDeltaSpeed_ms * 3.6f).ToString("0.0") + " km/h -> needle " + deg("Needle") + "deg, limit needle " + deg("NeedleSpLim") + "deg, wanted needle " + deg("NeedleSpWanted") + "deg"
				+ (t.Find("NeedleSpWanted").gameObject.activeSelf ? " shown" : " hidden") + ", wanted text \"" + wanted.text + "\"" + (wanted.gameObject.activeSelf ? " shown" : " hidden")
				+ ", recommended needle " + deg("NeedleSpOptimus") + "deg, path needle " + deg("NeedlePathAv") + "deg, WP \"" + t.Find("WP").GetComponent<Text>().text + "\" pk \"" + t.Find("Pk").GetComponent<Text>().text
				+ "\", fuel used " + s.car.pfFuelCons_l.ToString("0.0000") + " l slider " + t.Find("FuelSldNeedle").localPosition.y.ToString("0.00") + ", consumption " + s.car.pfCons_L100Km.ToString("0.00") + " l/100km slider " + t.Find("ConsSldNeedle").localPosition.y.ToString("0.00")
				+ ", fuel icon " + (t.Find("FuelIcon").gameObject.activeSelf ? "on" : "off");
		}

		[Job("tachometer")]
		static void Run(Args a)
		{
			StreetScene s = StreetScene.Build(a);
			s.Start();
			// Each speed in the list is held for this many seconds, 4 by default, before the
			// readout is printed.
			float each = a.Float("for", 4f);
			// Entries are parsed with float.Parse under the invariant culture Main sets, so "50.5"
			// works and a non-number entry throws.
			foreach (string kmh in a.Str("speeds", "50,80,30,0").Split(','))
			{
				s.speed.value = float.Parse(kmh);
				s.Drive(each);
				Console.WriteLine(Time.time.ToString("0.00") + " s, slider " + s.speed.value + ": " + Show(s));
			}

			Console.WriteLine("mistake: the tank runs dry (" + a.Float("used", 4.995f) + " l of 5 used at the start) ->");
			// Reset clears the first scene so the second one is built from nothing; the car then
			// starts with nearly all its fuel used.
			Host.Reset();
			s = StreetScene.Build(a);
			s.car.pfFuelCons_l = a.Float("used", 4.995f);
			var built = new List<string>();
			// Each load of "Garage" builds GarageRoot and records the time it happened, so the
			// final line shows how often and when that scene was built.
			Host.RegisterScene("Garage", () => { StreetScene.Obj("GarageRoot"); built.Add(Time.time.ToString("0.00") + " s"); });
			s.Start();
			// Prints the readout only on every 60th frame, to keep the dry-tank run short.
			s.Drive(a.Float("dry", 6f), () => { if (Time.frameCount % 60 == 0) Console.WriteLine("  " + Time.time.ToString("0.00") + " s: " + Show(s)); });
			// Extra frames after the drive give a pending scene change time to take effect before
			// the active scene is printed.
			Host.Frames(a.Int("after", 180));
			Console.WriteLine("  " + Time.time.ToString("0.00") + " s: scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", Garage built " + built.Count + " time(s), at " + string.Join(", ", built));
		}
	}
}
