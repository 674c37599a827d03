/*
 * Holds one static list of level items shared by every caller and moves it to and from storage
 * through SaveZ under a single key. The list is built by default setup, grown one item at a time,
 * or replaced wholesale by loading. Saving writes it as an array, the same type loading asks for.
 */
using System.Collections.Generic;
using UnityEngine;
using DORTAVIA;

public static class kLevelControler
{
    public const string SZ_ItemsKey = "SZ_ItemsKey";

    public static List<kLevelItem> plkLevel;

    public static void vStart()
    {
        vSetupDefaultItems(2);
    }
    /// <summary>
    /// Save items 
    /// </summary>
    public static void vSaveItems()
    {
        // plkLevel must already exist, via vStart, vAddItem or vLoadItems, since ToArray is called
        // on it.
        SaveZ.Save(SZ_ItemsKey, plkLevel.ToArray());
        Debug.Log("Save plkLevel done");
    }

    /// <summary>
    /// Load items 
    /// </summary>
    public static void vLoadItems()
    {
        kLevelItem[] lkArrayTemp = SaveZ.Load<kLevelItem[]>(SZ_ItemsKey, null);

        // The list is always replaced, so after a load that finds nothing it is empty rather than
        // null or the previous items.
        plkLevel = new List<kLevelItem>();
        if (lkArrayTemp != null)
        {
            for (int i = 0; i < lkArrayTemp.Length; i++)
                plkLevel.Add(lkArrayTemp[i]);
            Debug.Log("Load plkLevel done");
        }
        else
            Debug.Log("vLoadItems ERROR");
    }

    /// <summary>
    /// Delete items
    /// </summary>
    public static void vDeleteItems()
    {
        SaveZ.Delete(SZ_ItemsKey);
        Debug.Log("Delete plkLevel from SaveZ is done");
    }

    /// <summary>
    /// Serialize items
    /// </summary>
    public static void vSerializeItems()
    {
        var serializedData = SaveZ.Serialize(plkLevel);
        Debug.Log("Serialize Result: " + serializedData);
    }

    public static void vAddItem()
    {
        if (plkLevel == null)
            plkLevel = new List<kLevelItem>();

        // Using the current count as index keeps names sequential: with two items present the new
        // one is kItem_2 with count 400.
        int iIndex = plkLevel.Count;
        kLevelItem itemData = new kLevelItem();
        itemData.eCategory = E_State.eBest;
        itemData.szName = "kItem_" + iIndex;
        itemData.v3Position = Vector3.zero;
        itemData.afData = new float[] { 1.0f, 2.0f, 3.0f };
        itemData.iCount = iIndex * 200;
        itemData.dPrices = new Dictionary<E_Money, float>();
        itemData.dPrices.Add(E_Money.eUSD, 2.0f);
        itemData.dPrices.Add(E_Money.eCNY, 12.0f);
        itemData.dPrices.Add(E_Money.eCOIN, 1000.0f);
        plkLevel.Add(itemData);
    }

    static void vSetupDefaultItems(int i_Num)
    {
        // Any existing list is discarded; i_Num 2 yields kItem_0 with count 0 and kItem_1 with
        // count 200.
        plkLevel = new List<kLevelItem>();

        kLevelItem itemData = null;

        for (int i = 0; i < i_Num; i++)
        {
            itemData = new kLevelItem();
            itemData.eCategory = E_State.eBest;
            itemData.szName = "kItem_" + i;
            itemData.v3Position = Vector3.zero;
            itemData.afData = new float[] { 1.0f, 2.0f, 3.0f };
            itemData.iCount = i * 200;
            itemData.dPrices = new Dictionary<E_Money, float>();
            itemData.dPrices.Add(E_Money.eUSD, 2.0f);
            itemData.dPrices.Add(E_Money.eCNY, 12.0f);
            itemData.dPrices.Add(E_Money.eCOIN, 1000.0f);
            plkLevel.Add(itemData);
        }
    }
}
