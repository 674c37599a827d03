using System.Collections.Generic;
using UnityEngine;
using DORTAVIA;

/// <summary>
/// FullSerializer writes every public field here, including the Dictionary, which Unity's own
/// serialization would skip.
/// </summary>
[System.Serializable]
public class CustomItem
{
    public CustomItemState category;
    public string name;
    public int count;
    public Vector3 position;
    public float[] arrayData;
    public Dictionary<MoneyType, float> pricing;
}

/// <summary>
/// A Example script to demo the SaveZ
/// SaveZ is very easy to use, just try use it to save your data
/// :P
/// </summary>
public class SaveZExample : MonoBehaviour
{
    /// <summary>
    /// These key strings are also used by scpLevelControler, so both components read and overwrite
    /// the same PlayerPrefs entries.
    /// </summary>
    public const string ItemsKey = "ItemsKey";
    public const string TodayBestScoreKey = "TodayBestScoreKey";
    public CustomItem[] items;

    void Start()
    {
        // Defaults fill items at start, so it is set until LoadItems finds no stored key.
        setupDefaultItems();
    }

    /// <summary>
    /// Save items 
    /// 使用物件存檔會變成JSON
    /// </summary>
    public void SaveItems()
    {
        SaveZ.Save(ItemsKey, items);
        Debug.Log("Save Items done");
    }

    /// <summary>
    /// Load items 
    /// 會自動用名稱找類別 然後建立出來
    /// </summary>
    public void LoadItems()
    {
        // When nothing is stored under the key, the default null replaces items.
        items = SaveZ.Load<CustomItem[]>(ItemsKey, null);
        Debug.Log("Load Items done");
    }

    /// <summary>
    /// Delete items
    /// </summary>
    public void DeleteItems()
    {
        SaveZ.Delete(ItemsKey);
        Debug.Log("Delete Items from SaveZ is done");
    }

    /// <summary>
    /// Serialize items
    /// </summary>
    public void SerializeItems()
    {
        var serializedData = SaveZ.Serialize(items);
        Debug.Log("Serialize Result: " + serializedData);
    }

    /// <summary>
    /// Today best score 100 saved
    /// </summary>
    public void SaveTodayBestScore()
    {
        // Stored wrapped in a Record stamped with the current local time. LoadIn filters on that
        // stamp.
        SaveZ.SaveAt(TodayBestScoreKey, 100);
        Debug.Log("Today best score 100 saved");
    }

    /// <summary>
    /// Load today best score. Data is between today(mid night) to tomorrow
    /// </summary>
    public void LoadTodayBestScore()
    {
        // Gives 0 unless the record was saved on today's calendar date.
        var data = SaveZ.LoadIn(TodayBestScoreKey, 0, DateRange.Today);
        Debug.Log("Today best score is " + data);
    }

    /// <summary>
    /// Make today best score expired. 
    /// </summary>
    public void MakeTodayBestScoreExpired()
    {
        // Re-saves the current value stamped one day back. A later Today load gives 0, while week,
        // month or year loads can still match. If nothing was saved today, a 0 is stored.
        var todayBestScore = SaveZ.LoadIn(TodayBestScoreKey, 0, DateRange.Today);
        var record = new SaveZ.Record();
        record.saveAt = System.DateTime.Now.AddDays(-1);
        record.data = todayBestScore;
        SaveZ.Save(TodayBestScoreKey, record);
        Debug.Log("Today best score expired");
    }

    /// <summary>
    /// Every call replaces items with two new entries, discarding whatever was loaded.
    /// </summary>
    void setupDefaultItems()
    {
        items = new CustomItem[2];

        CustomItem itemData = null;

        itemData = new CustomItem();
        itemData.category = CustomItemState.Best;
        itemData.name     = "item 1";
        itemData.position = Vector3.zero;
        itemData.arrayData = new float[]{ 1.0f, 2.0f, 3.0f };
        itemData.count = 200;
        itemData.pricing = new Dictionary<MoneyType, float>();
        itemData.pricing.Add(MoneyType.USD, 2.0f);
        itemData.pricing.Add(MoneyType.CNY, 12.0f);
        itemData.pricing.Add(MoneyType.COIN, 1000.0f);

        items[0] = itemData;

        itemData = new CustomItem();
        itemData.category = CustomItemState.Better;
        itemData.name = "item 2";
        itemData.position = Vector3.one;
        itemData.arrayData = new float[] { 3.0f, 2.0f, 1.0f };
        itemData.count = 100;
        itemData.pricing = new Dictionary<MoneyType, float>();
        itemData.pricing.Add(MoneyType.USD, 20.0f);
        itemData.pricing.Add(MoneyType.CNY, 120.0f);
        itemData.pricing.Add(MoneyType.COIN, 10000.0f);

        items[1] = itemData;
    }
}
