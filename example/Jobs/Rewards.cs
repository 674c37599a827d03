// Job `rewards`: calraNix scpDailyRewardController, scpUIManager.vGrabDailyReward, scpRewardUIController, scpOnEnableValues: reward ready, grabbed, time left until the next.
using System;
using System.Linq;
using calraNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.MenusKit;

namespace Example
{
	/// <summary>
	/// Sets up a scene with only the reward parts and walks through one daily reward. Build saves
	/// the level data, loads items and the player record, can store an earlier next-reward time in
	/// PlayerPrefs, registers BuildScene as "Main" and loads it. BuildScene makes the sound
	/// manager, the reward controller with its interval and value range, the reward and values
	/// panels, and a UI manager with a grab button. Run prints the time left, adds the race's
	/// coins, shows the values panel, grabs the reward, lets it count up, then grabs again too
	/// early.
	/// </summary>
	public static class RewardsJob
	{
		// The race scene's reward parts: the daily reward controller, the HUD manager with its reward panel and grab button, the values panel, the sound manager.
		public static scpUIManager BuildScene(Args a)
		{
			SoundJob.BuildManager(a);
			// The controller stays inactive until its interval and value range are set. By default
			// the interval is 6 hours and a reward is worth 20 to 50.
			GameObject rc = Host.Inactive("DailyReward");
			scpDailyRewardController daily = rc.AddComponent<scpDailyRewardController>();
			daily.piRewardIntervalHours = a.Int("hours", 6);
			daily.piRewardIntervalMinutes = a.Int("minutes", 0);
			daily.piRewardIntervalSeconds = a.Int("seconds", 0);
			daily.pfMinRewardValue = a.Float("min", 20f);
			daily.pfMaxRewardValue = a.Float("max", 50f);
			rc.SetActive(true);

			GameObject canvas = Host.Inactive("Canvas");
			GameObject rewardUI = Host.Inactive("RewardUI", canvas.transform);
			// Wire fills the controller's object fields, which the following lines then adjust.
			scpRewardUIController rw = Wire(rewardUI.AddComponent<scpRewardUIController>());
			rw.poReward.AddComponent<Animator>();
			rw.poSunburst.SetActive(false);	// hidden until a reward is counted
			rw.ptAnimatedGiftBox.gameObject.SetActive(false);
			Wire(Host.Inactive("ValuesPanel", canvas.transform).AddComponent<scpOnEnableValues>());
			// The manager sits on the canvas, which stays inactive until the button has been
			// added.
			scpUIManager ui = canvas.AddComponent<scpUIManager>();
			ui.gscDailyRewardController = daily;
			ui.poRewardUI = rewardUI;
			// The joystick and camera go into fields set through Inspector.Set rather than
			// directly.
			Inspector.Set(ui, "gscJoystick", Host.Inactive("Joystick", canvas.transform).AddComponent<UIJoystick>());
			Inspector.Set(ui, "gscCam", new GameObject("Camera").AddComponent<Camera>());
			Wire(ui).puitxScore.gameObject.AddComponent<Animator>();
			// The button calls vGrabDailyReward, the same path a player's tap takes.
			Btn("BtDailyReward", canvas.transform, ui.vGrabDailyReward);
			canvas.SetActive(true);
			return ui;
		}

		// The game's saved levels and player, loaded as the garage left them (level `level`); a next-reward time saved `saved-min` minutes from now by an earlier session, if given.
		public static scpUIManager Build(Args a)
		{
			LevelSelectJob.Save(a);
			kGmParamsCtrlr.vLoadItems();
			kGmParamsCtrlr.piLevelCurr = a.Int("level", 2);
			kPlayerCtrlr.vStart();
			string saved = a.Str("saved-min", "");
			// `saved-min` counts minutes from now. The resulting time is stored as
			// DateTime.ToBinary text under the controller's key, so "30" puts the next reward half
			// an hour away. Text that is not a number makes double.Parse throw.
			if (saved != "") PlayerPrefs.SetString(Key(typeof(scpDailyRewardController), "SZ_NextRewardTimePPK"), DateTime.Now.AddMinutes(double.Parse(saved)).ToBinary().ToString());
			Host.RegisterScene("Main", () => BuildScene(a));
			SceneManager.LoadScene("Main");
			// Two frames give the loaded scene time to build and start.
			Host.Frames(2);
			return UnityEngine.Object.FindObjectOfType<scpUIManager>();
		}

		/// <summary>
		/// Returns "ready" once the span is zero or less. Otherwise it returns hh:mm:ss, for
		/// example "05:59:30 left". The hh part holds only the hours, so a span of a day or more
		/// loses its days.
		/// </summary>
		public static string Left() { TimeSpan t = scpDailyRewardController.Instance.pxTimeUntilReward; return t <= TimeSpan.Zero ? "ready" : t.ToString(@"hh\:mm\:ss") + " left"; }

		[Job("rewards")]
		static void Run(Args a)
		{
			// The seed fixes the random reward value between runs.
			UnityEngine.Random.InitState(a.Int("seed", 3));
			scpUIManager ui = Build(a);
			GameObject values = GameObject.Find("Canvas").transform.Find("ValuesPanel").gameObject;
			Console.WriteLine("daily reward: " + Left());
			kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins += a.Int("won", 35);	// what the race's street events paid
			values.SetActive(true);
			Console.WriteLine("values panel shown (coins <> last time, level " + kGmParamsCtrlr.piLevelCurr + "): " + values.GetComponentInChildren<UnityEngine.UI.Text>().text);
			var reward = ui.poRewardUI.GetComponent<scpRewardUIController>();
			// Sounds recorded before mark are skipped, so only the ones the grab causes are
			// counted.
			int mark = Host.PlayedSounds.Count;
			Click("BtDailyReward");
			Console.WriteLine("grabbed: reward panel shown " + ui.poRewardUI.activeSelf + " with " + reward.puitxReward.text + ", gift box shown " + reward.ptAnimatedGiftBox.gameObject.activeSelf);
			Host.Frames(a.Int("frames", 360));
			Console.WriteLine("after " + a.Int("frames", 360) + " frames: counted to " + reward.puitxReward.text + ", sounds " + string.Join(",", Host.PlayedSounds.Skip(mark).GroupBy(p => p.clip.name).Select(g => g.Key + "x" + g.Count()))
				+ ", sunburst " + reward.poSunburst.activeSelf + ", animator trigger 'reward' " + reward.poReward.GetComponent<Animator>().GetBool("reward"));
			Console.WriteLine("next daily reward: " + Left());
			string shown = reward.puitxReward.text;
			// A second grab before the interval has passed.
			Click("BtDailyReward");
			// One step lets any effect of that second click show up before the text is read again.
			Host.Step(1f / 60f);
			Console.WriteLine("mistake: grab again before the time -> reward text still " + reward.puitxReward.text + " (was " + shown + "), " + Left());
			// Hides the reward panel through the same action the CloseReward button uses.
			ui.vHideRewardUI();
			Console.WriteLine("reward panel hidden: " + !ui.poRewardUI.activeSelf);
		}
	}
}
