// Job `player`: kPlayerCtrlr: player created, best records saved at race end, a race reset, saved, loaded, deleted.
using System;

namespace Example
{
	public static class PlayerJob
	{
		const string Key = "SZ_IhTj_Player";

		// A fresh install: no player in memory or stored; the race runs on `level`.
		public static void Build(Args a)
		{
			kPlayerCtrlr.pkPlayer = null;
			kGmParamsCtrlr.piLevelCurr = a.Int("level", 1);
		}

		// The player and the current level's record.
		public static string Records(kPlayer p)
		{
			if (p == null) return "null";
			X_Racer r = p.axRacers[kGmParamsCtrlr.piLevelCurr];
			return p.szName + " " + p.eEff + " t " + p.fTCurrent_s + " s, " + p.axRacers.Length + " records, level " + kGmParamsCtrlr.piLevelCurr + ": finish " + r.iFinish
				+ " no-finish " + r.iNoFinish + " supered " + r.bSupered + " coins " + r.iCoins + " last " + r.iTimeLast_s + " s " + r.iDistance_m + " m";
		}

		[Job("player")]
		static void Run(Args a)
		{
			Build(a);
			Console.WriteLine("mistake: vStart with no player saved ->");
			kPlayerCtrlr.vStart();
			Console.WriteLine("created: " + Records(kPlayerCtrlr.pkPlayer));

			// What a race leaves in the record (scpGoldController's coins, scpUIManager's chrono), then its end.
			kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins = a.Int("coins", 150);
			kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iDistance_m = a.Int("distance", 1200);
			kPlayerCtrlr.pkPlayer.fTCurrent_s = a.Float("time", 42.5f);
			int finished = a.Int("finished", 2), unfinished = a.Int("unfinished", 1);
			for (int i = 0; i < finished; i++) kPlayerCtrlr.vSaveBestRecord(true, true);
			for (int i = 0; i < unfinished; i++) kPlayerCtrlr.vSaveBestRecord(true, false);
			kPlayerCtrlr.vSaveBestRecord(false, true);
			Console.WriteLine("after " + finished + " finished and " + unfinished + " unfinished races on level " + kGmParamsCtrlr.piLevelCurr + " (and one not saved): " + SavesHost.Stored(Key));

			kPlayerCtrlr.pkPlayer = null;
			kPlayerCtrlr.vStart();
			Console.WriteLine("vStart loads it: " + Records(kPlayerCtrlr.pkPlayer));
			kPlayerCtrlr.vResetRace(kGmParamsCtrlr.piLevelCurr);
			kPlayerCtrlr.vSaveItem();
			kPlayerCtrlr.vLoadItem();
			Console.WriteLine("race " + kGmParamsCtrlr.piLevelCurr + " reset, saved, loaded: " + Records(kPlayerCtrlr.pkPlayer));
			kPlayerCtrlr.vSerializeItem();

			kPlayerCtrlr.vResetPlayer();
			Console.WriteLine("vResetPlayer: stored " + SavesHost.Stored(Key) + ", in memory " + Records(kPlayerCtrlr.pkPlayer));
			kPlayerCtrlr.vLoadItem();
			Console.WriteLine("vLoadItem after the reset: " + Records(kPlayerCtrlr.pkPlayer));
		}
	}
}
