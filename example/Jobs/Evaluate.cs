// Job `evaluate`: scpStEvEvaluate judging the player's car at each street event: fines, coins, records, photo, and the chase (ePerHuida) that ends the race.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class EvaluateJob
	{
		// Brings the car to a speed (km/h) on its slider, then starts event `type` as scpStEvTrigger would and runs `at` seconds into it.
		public static void Approach(StreetScene s, kVars.E_StEvType type, float kmh, float at)
		{
			s.speed.value = kmh;
			for (int i = 0; i < 600 && Mathf.Abs(s.car.pfDeltaSpeed_ms * 3.6f - kmh) > 0.5f; i++) Host.Step(1f / 60f);
			s.evs.vStartStreetEv(Array.FindIndex(s.events, e => e.geEsEvType == type), s.car.pfPkmTot + 20f);
			Host.Frames(Mathf.RoundToInt(at * 60f), 1f / 60f);
		}
		// The car's body enters the evaluator's trigger and leaves it; true when a photo was asked for.
		public static bool Pass(StreetScene s, Collider other)
		{
			Host.Trigger("OnTriggerEnter", s.eval.gameObject, other);
			bool photo = s.shot.GetComponent<Camera>().enabled;
			Host.Frames(3, 1f / 60f);
			Host.Trigger("OnTriggerExit", s.eval.gameObject, other);
			return photo;
		}

		[Job("evaluate")]
		static void Run(Args a)
		{
			StreetScene s = StreetScene.Build(a);
			s.Start();
			string cases = a.Str("cases", "eFinish:45:5,eSL:40:5,eBus:45:2,eTank:70:5,eGarbage:30:8,eAmbulance:45:6,eTraffic:80:5,eFire:40:4.5,eTruck:45:9,eWater:45:5,ePerHuida:45:3");
			foreach (string c in cases.Split(','))
			{
				string[] f = c.Split(':');
				if (!Enum.TryParse(f[0], out kVars.E_StEvType type) || Array.FindIndex(s.events, e => e.geEsEvType == type) < 0) { Console.WriteLine("no street event " + f[0]); continue; }
				Approach(s, type, float.Parse(f[1]), float.Parse(f[2]));
				int coins = s.Record.iCoins;
				string at = type + " " + s.evs.peStatus + " (TL " + s.evs.peTLMode + ", limit " + kVars.piSpeedLimit_Kmh + ") at " + (s.car.pfDeltaSpeed_ms * 3.6f).ToString("0.0") + " km/h";
				bool photo = Pass(s, s.body);
				Console.WriteLine(at + ": coins " + (s.Record.iCoins - coins).ToString("+0;-0") + " = " + s.Record.iCoins + ", photo " + (photo ? s.photoIcon.sprite.name + " " + s.photo.sprite?.texture.width + "x" + s.photo.sprite?.texture.height + " shown " + s.photo.transform.parent.gameObject.activeSelf : "none")
					+ ", events " + s.Record.iStEvs + ", fuel " + s.Record.fFuel_l.ToString("0.000") + " l, records " + s.Record.iFinish + " finished/" + s.Record.iNoFinish + " not, HUD " + StreetScene.Incidents(s.ui));
			}
			Host.Frames(160, 1f / 60f);
			Console.WriteLine("after the chase: state " + kVars.peGameState + ", result shown " + s.ui.poRewardUI.activeSelf + ", car stopped " + !s.car.enabled + ", supered " + s.Record.bSupered + ", saved record " + DORTAVIA.SaveZ.Load<kPlayer>("SZ_IhTj_Player", null)?.axRacers[0].iFinish + " finished");

			Console.WriteLine("mistake: a body tagged tgBody under a Player object without car values enters ->");
			GameObject trailer = StreetScene.Obj("Trailer", null, kVars.SZ_Player);
			int before = s.Record.iStEvs;
			Pass(s, StreetScene.Obj("TrailerBody", trailer.transform, kVars.SZ_tgBody).AddComponent<BoxCollider>());
			Console.WriteLine("  events still " + s.Record.iStEvs + " (was " + before + ")");
		}
	}
}
