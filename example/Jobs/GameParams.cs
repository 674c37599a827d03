// Job `game-params`: kGmParamsCtrlr: per-level game parameters added, saved, loaded, serialized; the current level's values and spacings.
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Builds per-level game parameters from comma lists in the arguments, saves them through
	/// kGmParamsCtrlr, clears and reloads them, then reads the current level's values and spacings.
	/// The job first calls vLoadItems before it has saved anything, printing the level count and
	/// whether kCurr is null then. It ends by appending a default level with vAddItem() and calling
	/// vSerializeItems.
	/// </summary>
	public static class GameParamsJob
	{
		/// <summary>
		/// Parses a comma list such as 2,4,6; an empty or non-numeric entry throws.
		/// </summary>
		static int[] Ints(string list) { return list.Split(',').Select(int.Parse).ToArray(); }

		// The levels as scpGameManager's inspector lists them (pakLevelParams), handed to kGmParamsCtrlr and saved as it does.
		public static void Build(Args a)
		{
			// List and current index are reset before adding, so the levels below start from level
			// 0.
			kGmParamsCtrlr.plkLevel = null;
			kGmParamsCtrlr.piLevelCurr = 0;
			float curve = a.Float("curve", 0.002f);
			int[] cars = Ints(a.Str("cars", "2,4,6")), events = Ints(a.Str("events", "1,3,5"));
			// One level per cars entry; a shorter events list repeats its last value, so cars
			// 2,4,6 with events 1,3 give 1,3,3. Motion type cycles through E_MotionType by index,
			// odd levels get the driver-only camera, and the day-night cycle is 60 s times the
			// level number counted from 1.
			for (int i = 0; i < cars.Length; i++)
				kGmParamsCtrlr.vAddItem(new kGameParams
				{
					iId = i, eCarType = (E_MotionType)(i % Enum.GetValues(typeof(E_MotionType)).Length), eEffLev = (E_EfficiencyLvl)i,
					iNCars = cars[i], iNStEvents = events[Math.Min(i, events.Length - 1)], v3RoadCurveLimits = new Vector3(-curve, curve, 0),
					bCamOnlyDriver = i % 2 == 1, fSprElasticity = 0.5f, fStEvDelay_s = 0.5f, fCicleDayNight_s = 60 * (i + 1), fFuel = 40,
					fCarOffset = a.Float("offset", 20f), fDstStEvs = a.Float("dst", 10f), fDstTriggerStEvs = a.Float("trigger", 5f), fDstVarPerc = 0.1f,
				});
			kGmParamsCtrlr.vSaveItems();
		}

		static string Level(kGameParams p)
		{
			return "id " + p.iId + " " + p.eCarType + " " + p.eEffLev + " cars " + p.iNCars + " events " + p.iNStEvents + " offset " + p.fCarOffset + " curve " + p.v3RoadCurveLimits.x + ".." + p.v3RoadCurveLimits.y;
		}

		[Job("game-params")]
		static void Run(Args a)
		{
			Console.WriteLine("mistake: vLoadItems before anything is saved ->");
			kGmParamsCtrlr.vLoadItems();
			Console.WriteLine("levels " + kGmParamsCtrlr.piLevels + ", kCurr() " + (kGmParamsCtrlr.kCurr() == null ? "null" : "set"));

			Build(a);
			Console.WriteLine("stored: " + SavesHost.Stored("SZ_IhTj"));
			// Clearing before loading makes the printed levels come only from what was saved.
			kGmParamsCtrlr.plkLevel = null;
			kGmParamsCtrlr.vLoadItems();
			Console.WriteLine("loaded " + kGmParamsCtrlr.piLevels + " levels:");
			foreach (kGameParams p in kGmParamsCtrlr.plkLevel) Console.WriteLine("  " + Level(p));

			// The level argument is clamped to 0..piLevels-1: with three levels, 7 becomes 2 and
			// -1 becomes 0.
			kGmParamsCtrlr.piLevelCurr = Mathf.Clamp(a.Int("level", 1), 0, kGmParamsCtrlr.piLevels - 1);
			Console.WriteLine("current level " + kGmParamsCtrlr.piLevelCurr + " (" + kGmParamsCtrlr.peLevelCurr + "): " + Level(kGmParamsCtrlr.kCurr()));
			Console.WriteLine("pfCarsSpace " + kGmParamsCtrlr.pfCarsSpace + ", pfStEvsSpace " + kGmParamsCtrlr.pfStEvsSpace + ", pfStEvsSpaceAll " + kGmParamsCtrlr.pfStEvsSpaceAll);

			// Called with no argument, so the appended level's values come from vAddItem's own
			// default.
			kGmParamsCtrlr.vAddItem();
			kGameParams added = kGmParamsCtrlr.plkLevel.Last();
			Console.WriteLine("vAddItem() default level: " + Level(added) + " elasticity " + added.fSprElasticity + " delay " + added.fStEvDelay_s);
			kGmParamsCtrlr.vSerializeItems();
		}
	}
}
