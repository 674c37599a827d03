// Job `street-events`: scpStEvTrigger, scpStreetEvs, scpOnActivated with HealthBarBottle, scpTFController, scpBController/scpBarrierMove, scpBarrier, scpSetStEvIcon, scpSetStEvChrono as the player drives the level.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Drives the shared street scene through one race and logs what changes. First it fires the
	/// trigger before the race has started, and then it calls Start. Next it drives for the time
	/// argument. On each step it prints a line when the event counter text, the current event's
	/// type and status, or the record's coins/events pair changes. At the end it prints the game
	/// state, the gate arm, the chrono and the record. Show packs the current event's visible parts
	/// into one line.
	/// </summary>
	public static class StreetEventsJob
	{
		// The event's parts as they stand: lamps lit, door angle, bars, walker, recommended speed.
		public static string Show(StreetScene s)
		{
			scpOnActivated ev = s.Current;
			// Each MeshRenderer under the event, inactive ones included, gives one character: "-"
			// when it has no material, otherwise the first letter of the material's name. With the
			// lamp materials named in StreetScene, a lit green bulb reads "G".
			string lamps = string.Join("", ev.GetComponentsInChildren<MeshRenderer>(true).Select(r => r.sharedMaterial == null ? "-" : r.sharedMaterial.name.Substring(0, 1)));
			Transform door = ev.transform.Find("Barriers/Door"), walker = ev.transform.Find("Walker");
			// Each bar prints "~" first when it is inactive, then its fill to two decimals, then
			// "!" when its Critical child is active. For example, "~0.50!".
			string bars = string.Join(" ", ev.GetComponentsInChildren<HealthBarBottle>(true).Select(b => (b.gameObject.activeSelf ? "" : "~") + b.transform.Find("Fill").GetComponent<Image>().fillAmount.ToString("0.00") + (b.transform.Find("Critical").gameObject.activeSelf ? "!" : "")));
			// Speeds are kept in m/s and multiplied by 3.6 for km/h, so 13.9 m/s prints as 50.0
			// km/h.
			return ev.geEsEvType + " " + s.evs.peStatus + " TL(GYR)=" + lamps + " mode " + s.evs.peTLMode + ", door " + door.localRotation.eulerAngles.y.ToString("0") + "deg"
				+ ", bars " + bars + ", walker " + (walker.gameObject.activeSelf ? walker.localPosition.x.ToString("0.0") : "hidden")
				+ ", works " + ev.transform.Find("Works").gameObject.activeSelf + ", street light " + ev.transform.Find("Lamp").gameObject.activeSelf
				+ ", recommended " + (s.car.pfSpRecomended_ms * 3.6f).ToString("0.0") + " km/h, limit " + kVars.piSpeedLimit_Kmh + ", sound " + ev.GetComponent<AudioSource>().isPlaying;
		}

		[Job("street-events")]
		static void Run(Args a)
		{
			StreetScene s = StreetScene.Build(a);
			// IconId and IconImage are the children StreetScene.Build gives the icon; their text
			// and sprite show which event is counted and shown.
			Text id = s.icon.transform.Find("IconId").GetComponent<Text>();
			Image img = s.icon.transform.Find("IconImage").GetComponent<Image>();
			Console.WriteLine("route " + s.route.pfPathLength_m.ToString("0.0") + " m over " + s.route.pliMyRoute.Count + " waypoints; player at pk " + s.car.pfPkmTot + ", first trigger at pk " + kGmParamsCtrlr.pfPk1erStEv + " " + s.trigger.transform.position
				+ "; icon shown " + img.gameObject.activeSelf + "; chrono \"" + s.chrono.GetComponentInChildren<TextMesh>().text + "\"; off-screen arrow on " + Host.OffScreenTargets(UnityEngine.Object.FindObjectOfType<Greyman.OffScreenIndicator>()).First().Key.name);

			Console.WriteLine("mistake: the car meets the trigger before the race starts ->");
			// The trigger fires while the game state is still the one Level and Hud left, before
			// Start switches it to racing.
			Host.Trigger("OnTriggerEnter", s.trigger.gameObject, s.body);
			Console.WriteLine("  events counted \"" + id.text + "\", street events shown " + s.evs.gameObject.activeSelf);

			s.Start();
			// Snapshots are taken so that only changes get printed; coins is a "coins/events" pair
			// from the player's racer record.
			string lastId = id.text, lastState = "", coins = s.Record.iCoins + "/" + s.Record.iStEvs;
			s.Drive(a.Float("time", 40f), () => {
				if (id.text != lastId)
				{
					lastId = id.text;
					Console.WriteLine(Time.time.ToString("0.00") + " s trigger at car pk " + s.car.pfPkmTot.ToString("0.0") + ": event " + id.text + " placed at " + s.evs.transform.position + ", trigger moved to " + s.trigger.transform.position + ", street events hidden " + !s.evs.gameObject.activeSelf);
				}
				// While the current event is inactive in the hierarchy, the last state is kept, so
				// hiding an event prints nothing.
				string state = s.Current.gameObject.activeInHierarchy ? s.Current.geEsEvType + " " + s.evs.peStatus : lastState;
				// State lines are printed only while the game is in eRaceOn.
				if (state != lastState && kVars.peGameState == kVars.E_GameState.eRaceOn)
				{
					lastState = state;
					Console.WriteLine(Time.time.ToString("0.00") + " s " + Show(s) + "; icon " + img.sprite?.name + " " + img.color + ", tacho event needle " + StreetScene.Angle(s.tacho.transform.Find("NeedlePathStEv")).ToString("0.0") + "deg");
				}
				// The coins/events pair changes when the record is updated, which is logged as an
				// evaluation together with the car's position and speed.
				string c = s.Record.iCoins + "/" + s.Record.iStEvs;
				if (c != coins)
				{
					coins = c;
					Console.WriteLine(Time.time.ToString("0.00") + " s evaluated at car pk " + s.car.pfPkmTot.ToString("0.0") + " (" + (s.car.pfDeltaSpeed_ms * 3.6f).ToString("0.0") + " km/h): coins " + s.Record.iCoins + ", events " + s.Record.iStEvs + ", HUD " + StreetScene.Incidents(s.ui));
				}
			});
			// The chrono text printed in the final line is read after this call.
			s.chrono.vSetTime(Time.time);
			Transform arm = s.gate.transform.Find("Arm");
			Console.WriteLine("end: state " + kVars.peGameState + ", result shown " + s.ui.poRewardUI.activeSelf + ", car driving " + s.drive.enabled + ", gate arm at " + arm.localPosition + " " + arm.localRotation.eulerAngles.z.ToString("0") + "deg, chrono \"" + s.chrono.GetComponentInChildren<TextMesh>().text + "\""
				+ ", record finished " + s.Record.iFinish + " unfinished " + s.Record.iNoFinish + " supered " + s.Record.bSupered);
		}
	}
}
