// Jobs `level-select`, `garage`, `rewards`: the garage and reward screens through the scenes the example builds.
using System;
using calraNix;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Works the level select, garage and daily reward screens by clicking named buttons and reading
/// their fields. It checks levels, car counts, unlocks, saved prefs and reward timing. Each job
/// builds its scene from key=value arguments: cars gives the car count of each level, coins the
/// coins of each level, and prices the price of each car. Private fields are read through
/// Inspector, and PlayerPrefs keeps what the screens save.
/// </summary>
public class MenusTests
{
	/// <summary>
	/// Reads the level select's private input field whose name is "guiifGP" followed by the given
	/// name.
	/// </summary>
	static InputField Field(scpLevelSelect sel, string name) { return (InputField)Inspector.Get(sel, "guiifGP" + name); }

	[Fact]
	public void LevelSelectShowsLevelsMovesTheCircleAndResetsThePlayer()
	{
		Host.Reset();
		scpLevelSelect sel = LevelSelectJob.Build(new Args(new[] { "cars=3,5,7,9", "video=V" }));
		Field(sel, "Id").text = "1";
		// BtRead loads the level typed in the Id field, and level 1 has 5 cars.
		MenusKit.Click("BtRead");
		Assert.Equal("5", Field(sel, "NCars").text);
		MenusKit.Click("BtNext");
		Host.Frames(200);
		// BtNext moves one level on, to level 2 with 7 cars.
		Assert.Equal(("2", "7"), (Field(sel, "Id").text, Field(sel, "NCars").text));
		Assert.InRange(LevelSelectJob.Needle(sel, "guirtNeedleLevel"), 244.5f, 245.5f);	// level 2 of 15..165 degrees: 115
		MenusKit.Click("BtVideo");
		// BtVideo opens the video argument as a URL.
		Assert.Equal(new[] { "V" }, Host.OpenedUrls);
		MenusKit.Click("BtReset");
		Host.Step(0.02f);
		// BtReset destroys this level select, sets every racer's coins to 0 and leaves a new level
		// select in the scene.
		Assert.True(sel == null);
		Assert.All(kPlayerCtrlr.pkPlayer.axRacers, r => Assert.Equal(0, r.iCoins));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<scpLevelSelect>());
	}

	[Fact]
	public void IdsPastTheLastLevelStopAtTheLast()
	{
		Host.Reset();
		scpLevelSelect sel = LevelSelectJob.Build(new Args(new[] { "cars=3,5,7,9" }));
		Field(sel, "Id").text = "9";
		MenusKit.Click("BtRead");
		// With four levels, an Id of 9 stops at level 3, and BtNext there does not move on.
		Assert.Equal((3, "3", "9"), (kGmParamsCtrlr.piLevelCurr, Field(sel, "Id").text, Field(sel, "NCars").text));
		MenusKit.Click("BtNext");
		Assert.Equal((3, "3", "9"), (kGmParamsCtrlr.piLevelCurr, Field(sel, "Id").text, Field(sel, "NCars").text));
		Field(sel, "Id").text = "0";
		MenusKit.Click("BtRead");
		MenusKit.Click("BtPrev");
		// BtPrev at level 0 stays at level 0.
		Assert.Equal((0, "3"), (kGmParamsCtrlr.piLevelCurr, Field(sel, "NCars").text));
		sel = LevelSelectJob.RaceAndReturn();   // the race saves its own four levels
		for (int i = 0; i < 4; i++) MenusKit.Click("BtNext");
		// Four BtNext clicks from level 0 end at level 3, which now shows 6 cars.
		Assert.Equal((3, "3", "6"), (kGmParamsCtrlr.piLevelCurr, Field(sel, "Id").text, Field(sel, "NCars").text));
	}

	[Fact]
	public void GarageScrollsToTheNextCarAndSelectsIt()
	{
		Host.Reset();
		scpCharacterScroller sc = GarageJob.Build(new Args(new[] { "coins=10,40,150,80", "prices=0,50,100,200" }));
		Assert.Equal("Car0(Clone)", GarageJob.Current(sc).name);
		// A drag of −130 brings the next car to the centre and makes 1 the current level.
		GarageJob.Drag(-130f);
		Transform car = GarageJob.Current(sc).transform;
		// The coin total shown is level 1's, 40.
		Assert.Equal(("Car1(Clone)", 1, "40"), (car.name, kGmParamsCtrlr.piLevelCurr, sc.puitxTotalCoins.text));
		Assert.Equal(0f, car.position.x, 3);
		// The current car stands at x = 0 and is scaled to 1.5.
		Assert.Equal(1.5f, car.localScale.x, 3);
		Assert.Equal((true, false), (sc.puibtSelectButon.gameObject.activeSelf, sc.puibtLockButon.gameObject.activeSelf));	// level 0 passed in the save
		GarageJob.Drag(-130f);
		sc.puibtSelectButon.onClick.Invoke();
		Host.Step(0.02f);
		// Car2 costs 100 and level 2 holds 150 coins, so Select saves index 2 and loads Main.
		Assert.Equal(2, PlayerPrefs.GetInt(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY, -1));
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void CarsUnlockWhenTheLevelsCoinsReachThePrice()
	{
		Host.Reset();
		scpCharacterScroller sc = GarageJob.Build(new Args(new[] { "coins=0,49,50,0", "prices=100,50,50,100" }));
		Assert.True(GarageJob.Current(sc).GetComponent<scpCharacter>().bUnlock());	// the first car is free
		GarageJob.Drag(-130f);
		sc.puibtSelectButon.onClick.Invoke();
		Host.Step(0.02f);
		// Car1 costs 50 but level 1 holds only 49, so Select neither saves a car nor leaves the
		// garage.
		Assert.Equal(("Garage", false), (SceneManager.GetActiveScene().name, PlayerPrefs.HasKey(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY)));
		GarageJob.Drag(-130f);
		scpCharacter car = GarageJob.Current(sc).GetComponent<scpCharacter>();
		sc.puibtSelectButon.onClick.Invoke();
		Host.Step(0.02f);
		// Car2 costs 50 and level 2 holds exactly 50, which is enough to unlock it.
		Assert.Equal(("Main", 2, true), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY), car.pbIsUnlocked));
	}

	[Fact]
	public void GarageJobEndsAtTheFirstSelectAndNeverPressesAHiddenButton()
	{
		Example.Program.Run("garage", "coins=10,50,40,80");	// Car1 affordable: the race scene is loaded, no second drag
		Assert.Equal(("Main", 1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY, -1)));
		Example.Program.Run("garage", "finished=1");	// Car2 affordable but level 1 not passed: its select is hidden
		Assert.Equal(("Garage", -1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt(scpCharacterManager.SZ_CURRENT_CHARACTER_KEY, -1)));
	}

	[Fact]
	public void DailyRewardIsGrabbedThenWaitsTheInterval()
	{
		Host.Reset();
		scpUIManager ui = RewardsJob.Build(new Args(new[] { "hours=2", "level=1" }));
		// With no saved time, the reward is ready at once.
		Assert.Equal("ready", RewardsJob.Left());
		kPlayerCtrlr.pkPlayer.axRacers[1].iCoins = 35;
		GameObject values = GameObject.Find("Canvas").transform.Find("ValuesPanel").gameObject;
		values.SetActive(true);
		// The values panel shows level 1's 35 coins, followed by 0.
		Assert.Equal("35 <> 0", values.GetComponentInChildren<Text>().text);
		MenusKit.Click("BtDailyReward");
		Host.Frames(400);
		var reward = ui.poRewardUI.GetComponent<scpRewardUIController>();
		int value = int.Parse(reward.puitxReward.text);
		// The reward is a multiple of 5 between 20 and 50, and the next one is about two hours
		// away.
		Assert.InRange(value, 20, 50);
		Assert.Equal(0, value % 5);
		Assert.True(reward.poSunburst.activeSelf);
		Assert.InRange(scpDailyRewardController.Instance.pxTimeUntilReward.TotalMinutes, 119, 120);
	}

	[Fact]
	public void AClosedRewardAnimationLetsTheNextRewardRun()
	{
		Host.Reset();
		scpUIManager ui = RewardsJob.Build(new Args(new[] { "hours=0", "min=10", "max=10" }));
		MenusKit.Click("BtDailyReward");
		Host.Frames(30);
		// With hours=0 the next grab is allowed at once.
		ui.vHideRewardUI();	// closed while the gift box shakes
		MenusKit.Click("BtDailyReward");
		Host.Frames(300);
		Assert.Equal("10", ui.poRewardUI.GetComponent<scpRewardUIController>().puitxReward.text);
	}

	[Fact]
	public void SavedRewardTimeGatesTheGrab()
	{
		Host.Reset();
		scpUIManager ui = RewardsJob.Build(new Args(new[] { "saved-min=30", "hours=1" }));
		// With saved-min=30 there are 29 to 30 minutes left, so a click does not open the reward
		// screen.
		Assert.InRange(scpDailyRewardController.Instance.pxTimeUntilReward.TotalMinutes, 29, 30);
		MenusKit.Click("BtDailyReward");
		Assert.False(ui.poRewardUI.activeSelf);

		Host.Reset();
		// With saved-min=-1 the saved time is already past, so the reward is ready.
		ui = RewardsJob.Build(new Args(new[] { "saved-min=-1", "hours=1", "min=37", "max=37" }));
		Assert.Equal("ready", RewardsJob.Left());
		MenusKit.Click("BtDailyReward");
		Host.Frames(300);
		Assert.Equal("35", ui.poRewardUI.GetComponent<scpRewardUIController>().puitxReward.text);	// 37 floored to a multiple of 5
		// The next reward time is saved as DateTime.ToBinary written as a string, and it lies an
		// hour ahead.
		DateTime next = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(MenusKit.Key(typeof(scpDailyRewardController), "SZ_NextRewardTimePPK"))));
		Assert.InRange((next - DateTime.Now).TotalMinutes, 59, 60);
	}
}
