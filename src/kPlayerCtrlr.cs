/*
 * Keeps one player record in a static field and persists it with SaveZ under its own key. vStart
 * loads the stored record and builds a default one if none is found. vSaveBestRecord picks a racer
 * entry by kGmParamsCtrlr.piLevelCurr, updates its finish counters and saves at once. vResetPlayer
 * deletes the stored record and rebuilds a default only in memory.
 */
using UnityEngine;
using DORTAVIA;

[System.Serializable]
public class kPlayer
{
    public string szName;
    public float fTCurrent_s;
    public E_EfficiencyLvl eEff;
    public X_Racer[] axRacers;
}
//=============================================
public static class kPlayerCtrlr {
  //----------------------------------------
  private const string SZ_ItemsKeyPlayer= "SZ_IhTj_Player";

  //----------------------------------------
  public static int piLevelCurr;
  /// <summary>
  /// Null until vStart, vLoadItem or vCreateItem runs, and set back to null by a load that finds
  /// nothing.
  /// </summary>
  public static kPlayer pkPlayer;

  //----------------------------------------
  public static void vStart(){
    vLoadItem();
    if( pkPlayer == null ){
      vCreateItem();
    }
  }

  //----------------------------------------
  public static void vSaveItem(){//============================ Save - Public
    SaveZ.Save(SZ_ItemsKeyPlayer, pkPlayer);
    Debug.Log("Save pkPlayer done");
  }

  //----------------------------------------
  public static void vLoadItem(){//============================ Load - Public
    // A missing key returns the null fallback, which vStart and vSaveBestRecord answer by creating
    // a new record.
    pkPlayer = SaveZ.Load<kPlayer>(SZ_ItemsKeyPlayer, null);
    if(pkPlayer != null){
      Debug.Log("Load pkPlayer done");
    }else{
      Debug.Log("vLoadItem ERROR");
    }
  }

  //----------------------------------------
  public static void vDeleteItem(){//========================= Delete - Public
    SaveZ.Delete(SZ_ItemsKeyPlayer);
    Debug.Log("Delete pkPlayer from SaveZ is done");
  }
  
  //----------------------------------------
  public static void vSerializeItem(){//=========================== Serialize - Public
    string szResult = SaveZ.Serialize(pkPlayer);
    Debug.Log("Serialize Result: " + szResult);
  }

  //----------------------------------------
  public static void vCreateItem(){
    pkPlayer = new kPlayer();
    pkPlayer.szName = "Player";
    pkPlayer.eEff = E_EfficiencyLvl.eLow;
    pkPlayer.fTCurrent_s = 0.0f;
    // Four racer entries, indexed by level number, so level indices must stay below 4 for records
    // built here.
    pkPlayer.axRacers = new X_Racer[4];
    for(int i = 0; i < pkPlayer.axRacers.Length; i++){
      pkPlayer.axRacers[i].bSupered = false;
      pkPlayer.axRacers[i].iFinish = 0;
      pkPlayer.axRacers[i].iNoFinish = 0;
      pkPlayer.axRacers[i].iCoins = 0;
      pkPlayer.axRacers[i].iStEvs = 0;
      pkPlayer.axRacers[i].iTimeLast_s = 0;
      pkPlayer.axRacers[i].iDistance_m = 0;
    }
  }

  //<------------------------------------------
  public static void vSaveBestRecord(bool b_Save, bool b_RaceEnded){
    Debug.Log("END: S" + b_Save + " -Ended " + b_RaceEnded);
    // With b_Save false, only the log line runs and nothing changes.
    if ( ! b_Save) return;

    // Falls back from memory to storage to a fresh default, so the indexing below has a record to
    // work on.
    if(pkPlayer == null){
      vLoadItem();
    }
    if(pkPlayer == null){
      vCreateItem();
    }

    // Uses the game-parameters level, not this class's own piLevelCurr, to pick the racer entry.
    int iLvlCurr= kGmParamsCtrlr.piLevelCurr;

    if(b_RaceEnded){
      pkPlayer.axRacers[iLvlCurr].iFinish += 1;
      pkPlayer.axRacers[iLvlCurr].bSupered= true;
    }else{
      pkPlayer.axRacers[iLvlCurr].iNoFinish += 1;
    }
    // Saves after every counted result, finished or not.
    vSaveItem();
  }

  //=========================================
  public static void vResetRace(int i_Race){
    // Needs pkPlayer already set and i_Race inside axRacers; fTCurrent_s is shared by all races.
    pkPlayer.fTCurrent_s = 0;
    pkPlayer.axRacers[i_Race].iCoins = 0;
    pkPlayer.axRacers[i_Race].iDistance_m = 0;
    // int.MaxValue is the largest int, so any recorded whole-second time compares lower.
    pkPlayer.axRacers[i_Race].iTimeLast_s = (int.MaxValue);
  }

  //=========================================
  public static void vResetPlayer(){
    // The new default record is only in memory until vSaveItem is called.
    vDeleteItem();
    vCreateItem();
  }

}
