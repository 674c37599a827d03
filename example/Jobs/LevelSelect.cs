// Job `level-select`: scpLevelSelect with scpShowLevel in the garage scene: a level's game parameters read by id and shown, next/previous level, level circle, credits, player reset, video link, and the panel after a race and the return.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.MenusKit;

namespace Example
{
	public static class LevelSelectJob
	{
		static int[] Ints(Args a, string key, string def) { return a.Str(key, def).Split(',').Select(int.Parse).ToArray(); }

		// What an earlier session saved: the levels' game parameters and the player's racers (coins per level, the first `finished` levels passed); nothing is loaded yet.
		public static void Save(Args a)
		{
			int[] effs = Ints(a, "effs", "0,1,2,3"), cars = Ints(a, "cars", "2,4,6,8"), coins = Ints(a, "coins", "10,40,150,80");
			kGmParamsCtrlr.plkLevel = new List<kGameParams>();
			for (int i = 0; i < a.Int("levels", 4); i++)
			{
				kGmParamsCtrlr.vAddItem();
				kGameParams p = kGmParamsCtrlr.plkLevel[i];
				p.eEffLev = (E_EfficiencyLvl)effs[i % effs.Length];
				p.iNCars = cars[i % cars.Length];
				p.iNStEvents = i + 2;
				p.v3RoadCurveLimits = new Vector3(0.002f, 0.004f, 0.001f) * (i + 1);
				p.fDstStEvs = 40 + 10 * i;
				p.fDstTriggerStEvs = 15;
				p.fCicleDayNight_s = 60 * (i + 1);
			}
			kGmParamsCtrlr.vSaveItems();
			kPlayerCtrlr.vCreateItem();
			for (int i = 0; i < kPlayerCtrlr.pkPlayer.axRacers.Length; i++)
			{
				kPlayerCtrlr.pkPlayer.axRacers[i].iCoins = coins[i % coins.Length];
				kPlayerCtrlr.pkPlayer.axRacers[i].bSupered = i < a.Int("finished", 2);
			}
			kPlayerCtrlr.vSaveItem();
			kGmParamsCtrlr.plkLevel = null; kGmParamsCtrlr.piLevelCurr = 0; kPlayerCtrlr.pkPlayer = null;
		}

		// The level panel of the garage scene: the input fields, credits image, level circle with its two needles, and the buttons.
		public static scpLevelSelect BuildScene(Args a)
		{
			GameObject panel = Host.Inactive("LevelPanel");
			scpShowLevel circle = Wire(Host.Inactive("LevelCircle", panel.transform).AddComponent<scpShowLevel>());
			Inspector.Set(circle, "geEffDriver", (E_EfficiencyLvl)a.Int("driver", 1));
			Inspector.Set(circle, "gfSpNeedle", a.Float("needle-speed", 1f));
			circle.gameObject.SetActive(true);
			scpLevelSelect sel = Wire(panel.AddComponent<scpLevelSelect>());
			Inspector.Set(sel, "gscLevelCircle", circle);
			Inspector.Set(sel, "gszYoutube", a.Str("video", "https://video.example.test/watch?v=traffic"));
			Btn("BtRead", panel.transform, sel.vGameParamRead);
			Btn("BtNext", panel.transform, sel.vGPNext);
			Btn("BtPrev", panel.transform, sel.vGPPrev);
			Btn("BtCredits", panel.transform, sel.vSwapCredits);
			Btn("BtReset", panel.transform, sel.vResetPlayer);
			Btn("BtVideo", panel.transform, sel.vOpenYoutube);
			panel.SetActive(true);
			return sel;
		}

		// Scenes in build order: the race (0) and the garage (1) built by `garage`; the garage is loaded.
		public static scpLevelSelect Build(Args a, Func<Args, scpLevelSelect> garage = null)
		{
			Save(a);
			Host.RegisterScene("Main", () => new GameObject("MainRoot"));
			Host.RegisterScene("Garage", () => (garage ?? BuildScene)(a));
			SceneManager.LoadScene("Garage");
			Host.Frames(2);	// the load ends the first frame; the scene's Start runs in the next
			return UnityEngine.Object.FindObjectOfType<scpLevelSelect>();
		}

		// A race in the "Main" scene (the race scene of `game`, which saves its own four levels), left by its Garage button: the garage panel after the 2 s wait.
		public static scpLevelSelect RaceAndReturn()
		{
			Host.RegisterScene("Main", () => RaceScene.Objects(new Args(new string[0])));
			SceneManager.LoadScene("Main");
			Host.Frames(2);
			RaceScene.Current.buttons["Garage"].onClick.Invoke();
			Host.Frames(150);
			return UnityEngine.Object.FindObjectOfType<scpLevelSelect>();
		}

		static string Shown(scpLevelSelect sel)
		{
			return string.Join(" ", new[] { "Id", "EffLevel", "CarType", "NCars", "NStEvents", "RoadCurveLimits", "DstStEvs", "DstTrigger", "CicleDN" }
				.Select(f => f + "=" + ((InputField)Inspector.Get(sel, "guiifGP" + f)).text));
		}
		public static float Needle(scpLevelSelect sel, string needle) { return (float)Math.Round(((RectTransform)Inspector.Get(Inspector.Get(sel, "gscLevelCircle"), needle)).eulerAngles.z, 1); }

		[Job("level-select")]
		static void Run(Args a)
		{
			scpLevelSelect sel = Build(a);
			Console.WriteLine("levels loaded from the save by Awake: " + kGmParamsCtrlr.piLevels);
			var id = (InputField)Inspector.Get(sel, "guiifGPId");
			id.text = a.Str("id", "2");
			Click("BtRead");
			Console.WriteLine("read id " + a.Str("id", "2") + ": level " + kGmParamsCtrlr.piLevelCurr + " shown: " + Shown(sel));
			foreach (string bt in new[] { "BtNext", "BtNext", "BtPrev" })
			{
				Click(bt);
				Host.Frames(a.Int("frames", 180));
				Console.WriteLine(bt + ": level " + kGmParamsCtrlr.piLevelCurr + ", id field " + id.text + ", needles after " + a.Int("frames", 180) + " frames: level " + Needle(sel, "guirtNeedleLevel") + " driver " + Needle(sel, "guirtNeedle") + " (z angles)");
			}
			Image credits = (Image)Inspector.Get(sel, "guiimCredits");
			Click("BtCredits");
			Console.WriteLine("credits shown: " + credits.gameObject.activeSelf);
			Click("BtCredits");
			Console.WriteLine("credits shown: " + credits.gameObject.activeSelf);
			Click("BtVideo");
			Console.WriteLine("video link opened: " + string.Join(",", Host.OpenedUrls));
			string playerKey = Key(typeof(kPlayerCtrlr), "SZ_ItemsKeyPlayer");
			Console.WriteLine("player saved before reset: " + PlayerPrefs.HasKey(playerKey));
			Click("BtReset");
			Host.Step(1f / 60f);
			Console.WriteLine("after reset: player saved " + PlayerPrefs.HasKey(playerKey) + ", new player's coins " + string.Join(",", kPlayerCtrlr.pkPlayer.axRacers.Select(r => r.iCoins))
				+ ", scene " + SceneManager.GetActiveScene().name + " reloaded (old panel gone: " + (sel == null) + ")");

			sel = UnityEngine.Object.FindObjectOfType<scpLevelSelect>();
			string past = a.Str("bad-id", (kGmParamsCtrlr.piLevels + 5).ToString());
			Console.WriteLine("mistake: id " + past + " is past the last level ->");
			((InputField)Inspector.Get(sel, "guiifGPId")).text = past;
			Click("BtRead");
			Console.WriteLine("  level " + kGmParamsCtrlr.piLevelCurr + " shown: " + Shown(sel));

			for (int race = 1; race <= a.Int("races", 2); race++)
			{
				sel = RaceAndReturn();
				Console.WriteLine("race " + race + " played and left by its Garage button: scene " + SceneManager.GetActiveScene().name + ", " + kGmParamsCtrlr.piLevels + " levels in the list");
				((InputField)Inspector.Get(sel, "guiifGPId")).text = "1";
				Click("BtRead");
				Console.WriteLine("  read id 1: level " + kGmParamsCtrlr.piLevelCurr + " shown: " + Shown(sel));
				Click("BtNext"); Click("BtNext"); Click("BtNext");
				Console.WriteLine("  BtNext x3: level " + kGmParamsCtrlr.piLevelCurr + " shown: " + Shown(sel));
			}
		}
	}
}
