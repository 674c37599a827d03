// Jobs `savez`, `savez-example`, `level-items`, `game-params`, `player`; then SaveZ's range rules and the serializer's type round-trips.
using System;
using System.Collections.Generic;
using System.Linq;
using DORTAVIA;
using Example;
using UnityEngine;
using Xunit;

public class SavesTests
{
	[Fact]
	public void SaveZSavesLoadsAndDeletes()
	{
		Host.Reset();
		// Value("42") is stored as the plain string shown in PlayerPrefs, and Load still parses it
		// as an int.
		SaveZ.Save("score", SaveZJob.Value("42"));
		Assert.Equal("42", PlayerPrefs.GetString("score"));
		Assert.Equal(42, SaveZ.Load("score", -1));
		// SaveAt stamps the value, so LoadIn for today finds it.
		SaveZ.SaveAt("name", SaveZJob.Value("Ana"));
		Assert.Equal("Ana", SaveZ.LoadIn("name", "none", DateRange.Today));
		SaveZ.Delete("score");
		Assert.Equal(-1, SaveZ.Load("score", -1));
		// Without a default, a missing key gives default(int), 0.
		Assert.Equal(0, SaveZ.Load<int>("score"));
	}

	[Fact]
	public void ExampleComponentsShareTheirItemsKey()
	{
		Host.Reset();
		var (example, controler) = SaveZExampleJob.Build();
		// Edits a price before saving so the round trip proves the dictionary value is stored.
		example.items[1].pricing[MoneyType.CNY] = 99f;
		MenusKit.Click("SaveZExample.SaveItems");
		// Clears the items so the load has to refill them.
		controler.items = null;
		// The other component loads what SaveZExample saved, because both use the same key.
		MenusKit.Click("LevelControler.LoadItems");
		Assert.Equal(new[] { "item 1", "item 2" }, controler.items.Select(i => i.name));
		Assert.Equal(CustomItemState.Better, controler.items[1].category);
		Assert.Equal(Vector3.one, controler.items[1].position);
		Assert.Equal(new[] { 3f, 2f, 1f }, controler.items[1].arrayData);
		Assert.Equal(99f, controler.items[1].pricing[MoneyType.CNY]);
		MenusKit.Click("LevelControler.SaveTodayBestScore");
		MenusKit.Click("SaveZExample.MakeTodayBestScoreExpired");
		// An expired record fails the today range and gives the default, yet a plain Load of the
		// record still shows its stored data of 100.
		Assert.Equal(0, SaveZ.LoadIn(SaveZExample.TodayBestScoreKey, 0, DateRange.Today));
		Assert.Equal(100, SaveZ.Load<SaveZ.Record>(SaveZExample.TodayBestScoreKey).data);
		MenusKit.Click("SaveZExample.DeleteItems");
		MenusKit.Click("SaveZExample.LoadItems");
		// After the key is deleted, loading leaves the items null.
		Assert.Null(example.items);
	}

	[Fact]
	public void DemoAddsSavesAndReadsLevelItems()
	{
		Host.Reset();
		LevelItemsJob.Build();
		MenusKit.Click("Read");
		// Nothing is saved yet, so Read shows nothing.
		Assert.Equal("", LevelItemsJob.Shown());
		MenusKit.Click("Start");
		MenusKit.Click("Start");
		MenusKit.Click("Save");
		MenusKit.Click("Change");
		// Change edits the items in memory after the save. Read then brings back the saved values.
		Assert.Equal("10 | 210 | ", LevelItemsJob.Shown());
		MenusKit.Click("Read");
		Assert.Equal("0 | 200 | ", LevelItemsJob.Shown());
		Assert.Equal("kItem_1", kLevelControler.plkLevel[1].szName);
		Assert.Equal(1000f, kLevelControler.plkLevel[1].dPrices[E_Money.eCOIN]);
		kLevelControler.vDeleteItems();
		MenusKit.Click("Read");
		// After the items are deleted, Read again shows nothing.
		Assert.Equal("", LevelItemsJob.Shown());
	}

	[Fact]
	public void GameParamsLoadAndSpaceTheCurrentLevel()
	{
		Host.Reset();
		GameParamsJob.Build(new Args(new[] { "cars=2,4", "events=1,3", "offset=20", "dst=10", "trigger=5" }));
		// Clears the in-memory levels so vLoadItems must read them back from storage.
		kGmParamsCtrlr.plkLevel = null;
		kGmParamsCtrlr.vLoadItems();
		Assert.Equal(2, kGmParamsCtrlr.piLevels);
		// Level 1 takes the second value of each list passed to the job.
		kGmParamsCtrlr.piLevelCurr = 1;
		Assert.Equal(E_MotionType.eCar, kGmParamsCtrlr.kCurr().eCarType);
		Assert.Equal(100f, kGmParamsCtrlr.pfCarsSpace);
		Assert.Equal(15f, kGmParamsCtrlr.pfStEvsSpace);
		Assert.Equal(45f, kGmParamsCtrlr.pfStEvsSpaceAll);
		// A new level takes the next id, 2.
		kGmParamsCtrlr.vAddItem();
		Assert.Equal(2, kGmParamsCtrlr.plkLevel[2].iId);
		PlayerPrefs.DeleteAll();
		kGmParamsCtrlr.vLoadItems();
		// With storage wiped there are no levels, so kCurr() gives null.
		Assert.Null(kGmParamsCtrlr.kCurr());
	}

	[Fact]
	public void PlayerRecordsRacesAndReloads()
	{
		Host.Reset();
		PlayerJob.Build(new Args(new[] { "level=2" }));
		kPlayerCtrlr.vStart();
		Assert.Equal("Player", kPlayerCtrlr.pkPlayer.szName);
		kPlayerCtrlr.pkPlayer.axRacers[2].iCoins = 70;
		kPlayerCtrlr.vSaveBestRecord(true, true);
		kPlayerCtrlr.vSaveBestRecord(true, false);
		kPlayerCtrlr.vSaveBestRecord(false, false);
		// Drops the player so vStart must reload the saved record, which proves the counts were
		// stored.
		kPlayerCtrlr.pkPlayer = null;
		kPlayerCtrlr.vStart();
		X_Racer r = kPlayerCtrlr.pkPlayer.axRacers[2];
		Assert.Equal((1, 1, true, 70), (r.iFinish, r.iNoFinish, r.bSupered, r.iCoins));
		kPlayerCtrlr.vResetRace(2);
		// Resetting race 2 clears its coins and sets the last time to int.MaxValue.
		Assert.Equal((0, int.MaxValue), (kPlayerCtrlr.pkPlayer.axRacers[2].iCoins, kPlayerCtrlr.pkPlayer.axRacers[2].iTimeLast_s));
		kPlayerCtrlr.vResetPlayer();
		kPlayerCtrlr.vLoadItem();
		Assert.Null(kPlayerCtrlr.pkPlayer);
	}

	[Fact]
	public void LoadInGivesTheDefaultOutsideItsRange()
	{
		Host.Reset();
		SaveZ.SaveAt("k", 7);
		// A value stamped now falls inside every defined range.
		foreach (DateRange r in Enum.GetValues(typeof(DateRange))) Assert.Equal(7, SaveZ.LoadIn("k", 0, r));
		// A range value outside the enum gives the default.
		Assert.Equal(0, SaveZ.LoadIn("k", 0, (DateRange)99));
		// Each entry maps a number of days back to the range it falls outside: 1 day for Today, 7
		// for ThisWeek, 31 for ThisMonth, 366 for ThisYear.
		var outOf = new Dictionary<int, DateRange> { { 1, DateRange.Today }, { 7, DateRange.ThisWeek }, { 31, DateRange.ThisMonth }, { 366, DateRange.ThisYear } };
		foreach (var p in outOf)
		{
			// Saves the value 7 stamped that many days in the past.
			SaveZ.Save("k", SaveZJob.Earlier(7, p.Key));
			Assert.Equal(-1, SaveZ.LoadIn("k", -1, p.Value));
		}
		Assert.Equal(-1, SaveZ.LoadIn("missing", -1, DateRange.ThisYear));
		// Every line that SaveZ's self-check logs, apart from those starting with "Save", must
		// read "True".
		Assert.All(SavesHost.Logged(SaveZ.TestSaveAt).Where(l => !l.StartsWith("Save")), l => Assert.Equal("True", l));
		SaveZ.Save("plain", 7);
		// A value saved without a date stamp cannot be read by LoadIn, which throws.
		Assert.ThrowsAny<Exception>(() => SaveZ.LoadIn("plain", 0, DateRange.Today));
	}

	/// <summary>
	/// Box covers: a private field marked for serializing, a private field that is not, an
	/// object-typed field, a vector list, a DateTime, a struct array and an enum-keyed dictionary.
	/// </summary>
	class Box
	{
		[SerializeField] int hidden = 3;
		int skipped = 4;
		public object any;
		public List<Vector3> points;
		public DateTime when;
		public X_Racer[] racers;
		public Dictionary<E_Money, int> prices;
		public int Hidden => hidden + skipped;
	}

	[Fact]
	public void ValuesComeBackWithTheirTypes()
	{
		Host.Reset();
		SaveZ.SaveAt("s", "text");
		SaveZ.SaveAt("c", new CustomItem { name = "c", count = 5 });
		Assert.Equal("text", SaveZ.LoadIn<string>("s", DateRange.Today));
		Assert.Equal(5, SaveZ.LoadIn<CustomItem>("c", DateRange.Today).count);

		// A local time on a leap day checks that both the value and its Kind survive.
		var when = new DateTime(2024, 2, 29, 13, 5, 7, DateTimeKind.Local);
		var box = new Box { any = new float[] { 0.1f }, points = new List<Vector3> { new Vector3(1, 2, 3) }, when = when,
			racers = new[] { new X_Racer { iCoins = 9, bSupered = true } }, prices = new Dictionary<E_Money, int> { { E_Money.eCNY, 6 } } };
		string json = SaveZ.Serialize(box);
		Assert.DoesNotContain("skipped", json);
		// Changing hidden in the JSON shows the private serialized field is read back. skipped
		// keeps its initializer of 4, so the sum is 12.
		Box back = SaveZ.Deserialize<Box>(json.Replace("\"hidden\":3", "\"hidden\":8"));
		Assert.Equal(8 + 4, back.Hidden);
		// The object-typed field comes back as a float array.
		Assert.Equal(new[] { 0.1f }, back.any);
		Assert.Equal(new Vector3(1, 2, 3), back.points[0]);
		Assert.Equal((when, DateTimeKind.Local), (back.when, back.when.Kind));
		Assert.Equal((9, true), (back.racers[0].iCoins, back.racers[0].bSupered));
		Assert.Equal(6, back.prices[E_Money.eCNY]);
		// Null serializes to text that reads back as null.
		Assert.Null(SaveZ.Deserialize<SaveZ.Record>(SaveZ.Serialize(null)));

		// The curve holds an infinite tangent and two different wrap modes, and all of these must
		// come back unchanged.
		AnimationCurve curve = SaveZExampleJob.Curve("0:0:0:Infinity,1:2:-1:3", "PingPong", "Loop");
		AnimationCurve read = SaveZ.Deserialize<AnimationCurve>(SaveZ.Serialize(curve));
		Assert.Equal(curve.keys, read.keys);
		Assert.Equal((WrapMode.PingPong, WrapMode.Loop), (read.preWrapMode, read.postWrapMode));
	}
}
