/*
 * Holds a static list of per-level game settings and persists it with SaveZ as an array under one
 * fixed key. kCurr picks the active entry by piLevelCurr, and the spacing properties derive road
 * distances from that entry. vLoadItems rebuilds the list from storage, vSaveItems writes it back,
 * and vAddItem or vSetupDefaultItems build it in memory. Load or build the list before calling
 * kCurr or the spacing properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORTAVIA;

//========================================
[System.Serializable]
public class kGameParams
{
    /// <summary>
    /// Per-level settings, serialized as one element of the stored array.
    /// </summary>
    public int iId;
    public E_MotionType eCarType;
    public E_EfficiencyLvl eEffLev;
    public int iNCars;
    public Vector3 v3RoadCurveLimits;
    public bool bCamOnlyDriver;
    public float fSprElasticity;
    public float fCarOffset;
    public float fStEvDelay_s;
    public int iNStEvents;
    public float fDstStEvs;
    public float fDstTriggerStEvs;
    public float fDstVarPerc;
    public float fCicleDayNight_s;
    public float fFuel;
}
//========================================
public static class kGmParamsCtrlr
{
    //<------------------------------------------------------------
    //<------------------------------------------------------------
    private const string SZ_ItemsKey = "SZ_IhTj";

    //---
    public static int piLevelCurr;
    /// <summary>
    /// piLevelCurr indexes plkLevel, so it must stay within 0 and piLevels minus one whenever kCurr
    /// is used.
    /// </summary>
    public static float pfPk1erStEv = 0;
    public static List<kGameParams> plkLevel;


    //<--------------------------------------
    public static E_EfficiencyLvl peLevelCurr
    {
        // Casts the level index straight to the enum, so it matches only if the enum's underlying
        // values line up with list positions.
        get { return (E_EfficiencyLvl)piLevelCurr; }
    }
    //<--------------------------------------
    public static int piLevels
    {
        // Reports 0 when the list was never created, so callers can check it before calling kCurr.
        get
        { return (plkLevel == null) ? 0 : plkLevel.Count; }
    }
    //<--------------------------------------
    public static float pfStEvsSpaceAll
    {
        // One spacing per event times the event count; with 3 events, fDstStEvs 10 and
        // fDstTriggerStEvs 5 this gives 3 * 15 = 45.
        get
        { return kCurr().iNStEvents * (kCurr().fDstStEvs + kCurr().fDstTriggerStEvs); }
    }
    //<--------------------------------------
    public static float pfCarsSpace
    {
        // Uses one more offset than there are cars; with the default 0 cars and offset 20 this
        // gives 20.
        get
        { return (kCurr().iNCars + 1) * kCurr().fCarOffset; }
    }
    //<--------------------------------------
    public static float pfStEvsSpace
    {
        get
        { return kCurr().fDstStEvs + kCurr().fDstTriggerStEvs; }
    }

    //<------------------------------------------------------------
    //<------------------------------------------------------------
    public static kGameParams kCurr()
    {
        // Stays null when the list is empty, so callers of kCurr get null rather than an entry.
        kGameParams kGmPRetur = null;
        if (plkLevel.Count != 0)
        {
            kGmPRetur = plkLevel[piLevelCurr];
        }
        return kGmPRetur;
    }
    //<------------------------------------------------------------
    //<------------------------------------------------------------
    private static void vStart()
    {
        vSetupDefaultItems(2);
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    public static void vSaveItems()//===================================== Save - Public
    {
        // Stores a copy of the list as an array, the same shape vLoadItems reads back.
        SaveZ.Save(SZ_ItemsKey, plkLevel.ToArray());
        Debug.Log("Save plkLevel done");
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    public static void vLoadItems()//===================================== Load - Public
    {
        // Passing null as the fallback makes a missing key come back as null.
        kGameParams[] akGmPStack = SaveZ.Load<kGameParams[]>(SZ_ItemsKey, null);
        // The list is replaced before the check, so a failed load leaves an empty list (piLevels
        // 0, kCurr null) rather than the old entries.
        plkLevel = new List<kGameParams>();
        if (akGmPStack != null)
        {
            for (int i = 0; i < akGmPStack.Length; i++)
            {
                plkLevel.Add(akGmPStack[i]);
            }
            Debug.Log("Load plkLevel done");
        }
        else
        {
            Debug.Log("vLoadItems ERROR");
        }
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    private static void vDeleteItem()//============================= Delete
    {
        SaveZ.Delete(SZ_ItemsKey);
        Debug.Log("Delete plkLevel from SaveZ is done");
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    public static void vSerializeItems()//============================ Serialize - Public
    {
        string szResult = SaveZ.Serialize(plkLevel);
        Debug.Log("Serialize Result: " + szResult);
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    public static void vAddItem(kGameParams x_GmPars)//===================== Add - Public
    {
        // Creates the list on first use so adding works before any load or setup.
        if (plkLevel == null)
        {
            plkLevel = new List<kGameParams>();
        }
        // Adds the given object as is, with no id assignment and no duplicate check.
        plkLevel.Add(x_GmPars);
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    public static void vAddItem()//===================== Add - Public
    {
        if (plkLevel == null)
        {
            plkLevel = new List<kGameParams>();
        }
        int iIndex = plkLevel.Count;
        kGameParams kGmPTemp = new kGameParams();
        // The id is the index the entry will occupy, so ids match positions while every entry is
        // added this way.
        kGmPTemp.iId = iIndex;
        kGmPTemp.eEffLev = E_EfficiencyLvl.eLow;
        kGmPTemp.eCarType = E_MotionType.eCar;
        kGmPTemp.iNCars = 0;
        kGmPTemp.iNStEvents = 0;
        kGmPTemp.v3RoadCurveLimits = Vector3.zero;
        kGmPTemp.fSprElasticity = 0.5f;
        kGmPTemp.fCarOffset = 20.0f;
        kGmPTemp.fStEvDelay_s = 0.5f;

        // Both distances start at 0, so pfStEvsSpace and pfStEvsSpaceAll are 0 for a default
        // entry.
        kGmPTemp.fDstStEvs = 0f;
        kGmPTemp.fDstTriggerStEvs = 0f;

        kGmPTemp.fDstVarPerc = 0;
        kGmPTemp.fCicleDayNight_s = 0;
        kGmPTemp.fFuel = 0;
        plkLevel.Add(kGmPTemp);
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    private static void vSetupDefaultItems(int i_Num)//============= Setup
    {
        // Discards any existing entries; vStart calls this with 2, leaving two defaults with ids 0
        // and 1.
        plkLevel = new List<kGameParams>();

        for (int i = 0; i < i_Num; i++)
        {
            vAddItem();
        }
    }
}
