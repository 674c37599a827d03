/*
 * Static shared state and helpers for the race: enums, tag names and unit constants, plus global
 * fields for the game state, the traffic-incident flags and the list of car components. vResetGame
 * sets the prepare state, restarts player control, replaces the car list and then calls
 * vResetValues, which clears each incident through vSetIncident. vSetIncident updates pxTrfInc and
 * forwards every change to the scene's scpUIManager. vEndRace disables the cars and the player at
 * once, then a MovementEffects coroutine shows the wait image, waits, and quits, loads a scene by
 * build index, or hands game over to the UI.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class with variables used in game
/// </summary>
public static class kVars
{
    public enum E_CamPos    // Values from z screen pos
    {
        eDriver = 0,
        eTop,
        eBottom
    }
    public enum E_EndGame
    {
        eQuit = 0,
        eReload,
        eGarage,
        eShowResult
    }
    public enum E_GameState
    {
        ePrepare = 0,
        eRaceOn,
        ePaused,
        ePreGameOver,
        eGameOver
    }
    public enum E_GifAnim
    {
        eRandom = 0,
        eTrain,
        ePeople
    }
    public enum E_ModeTL
    {
        eGreen = 0,
        eYellow,
        eRed,
        eNone,
        eAll,
        eAwareness,
        eNormal
    }
    /// <summary>
    /// iMutlta2Id maps these point values to the UI ids 1, 2 and 3.
    /// </summary>
    public enum E_Multas	// Values directly for points
    {
        eNone = 0,
        eSL		= 200,	// SpLimit
        eTL		= 400,	// TrfLigth    
        eRisk	= 300	// Risk
    }
    public enum E_NCams
    {
        eMain = 0,
        eLast
    }
    public enum E_Scenes
    {
        eScMain = 0,
        eScGarage
    }
    /// <summary>
    /// eNone is -1, so eFinish is 0 and each later member counts up from there.
    /// </summary>
    public enum E_StEvType
    {
        eNone = -1,
        eFinish,
        eSL,
        eBus,
        eTank,
        eGarbage,
        eAmbulance,
        eTraffic,
        eFire,
        eTruck,
        eWater,
        ePerHuida
    }
    public enum E_StEvsStatus
    {
        eFirst = 0,
        eMed,
        eLast,
        eEnded
    }
    /// <summary>
    /// The numeric value is the limit in km/h, so casting to int gives the speed directly.
    /// </summary>
    public enum E_TS_SL		// Type of value
    {
        e100	= 100,
        e80		= 80, 
        e60		= 60,
        e40		= 40,
        eNone	= 0
    }
    public enum E_TrfIncident
    {
        eTrfJam = 0,
        eAgent,
        eCollision,
        eSprModeUsed,
        eWarning,
        eOutTime
    }

    [Serializable]
    public struct X_StObjs
    {
        public bool bIsProhibited;
        public bool bTLs;
        public bool bBarriers;
        public bool bObras;
        public bool bStLigths;
        public Vector3 v3MovTm_s;
        public int iCoins;
    }
    [Serializable]
    public struct X_TrfIncident
    {
        public bool bInRace;
        public bool bTrfJam;
        public bool bSpLimit;
        public bool bAccident;
        public bool bSprModeUsed;
        public bool bWarning;
        public bool bOutTime;
    }
    public struct X_WP
    {
        public int iSerial;
        public GameObject oPoint;
    }

    // Tag names
    public const string SZ_IHTJ = "IHTJ";
    public const string SZ_MTgCar = "MTgCar";
    public const string SZ_Player = "Player";
    public const string SZ_NewScore = "NewScore";
    public const string SZ_tgBuilding = "tgBuilding";
    public const string SZ_tgPtIni = "tgPtIni";
    public const string SZ_tgPtEnd	= "tgPtEnd";
    public const string SZ_tgSpring = "tgSpring";
    public const string SZ_tgBody	= "tgBody";
    public const string SZ_tgObject = "tgObject";
    public const string SZ_tgCar = "tgCar";
    public const string SZ_tgRoad	= "tgRoad";
    public const string SZ_tgStEvent = "tgStEvent";
    public const string SZ_tgWait	= "tgWait";

    // Constants
    public const int N_EfLevels = 4;
    public const int I_PathLengthMax = 1000; // For N_ACTIVE_POINTS 10
    public const int I_PathLengthMin = 300;
    public const float F_ReactTime_s = 0.6f;
    public const float F_ms2Kmh = 3.6f;
    /// <summary>
    /// Evaluated at compile time as 1/3.6, about 0.2778, so 50 km/h times this is about 13.9 m/s.
    /// </summary>
    public const float F_Kmh2ms = 1/F_ms2Kmh;
    public const float F_SprElasticityMin = 0.1f;
    public const float F_SprElasticityMax = 5.0f;

    public const int I_SpeedMax_Kmh = 120;
    public const int I_FuelBoxMax_l = 5;
    public const float F_FuelConsMax_l100km = 20.0f;
    public const float F_FuelConsMin_lh = 1.0f;

    // Mode of cars movement
    public static E_MotionType peMotionType;
    public static E_MotionType peMode = E_MotionType.eDamped;

    // Game 
    public static E_GameState peGameState = E_GameState.ePrepare; // Game start mode

    // Player
    public static X_TrfIncident pxTrfInc;

    // TL
    public const int I_SpLIMIT_Kmh = 50;
    /// <summary>
    /// A static field rather than a const because a Vector2 cannot be declared const.
    /// </summary>
    public static Vector2 V2_ERROR = new Vector2(-1, -1);

    // Replay
    [SerializeField]
    public static List<kCarValues> plkCarValues;

    // Cams at main scene
    public static E_CamPos peCamPos = E_CamPos.eTop;

    // Cars stopped for TJ
    public static bool[] pabCarsStopN;     // Cars movement stopped
    /// <summary>
    /// The car list is replaced with an empty one, so vCarsStop disables nothing from a previous
    /// race until cars are added again.
    /// </summary>
    public static void vResetGame()
    {
        kVars.peGameState = kVars.E_GameState.ePrepare;
        kPlayerCtrlr.vStart();
        plkCarValues = new List<kCarValues>();
        vResetValues();
    }

    // Set values for a new game/level
    public static void vResetValues()
    {
        // Penalties - Incindents stuff
        vSetIncident(E_TrfIncident.eCollision, false, String.Empty);
        vSetIncident(E_TrfIncident.eAgent,		false, String.Empty);
        vSetIncident(E_TrfIncident.eSprModeUsed, false, String.Empty);
        vSetIncident(E_TrfIncident.eTrfJam,	false, String.Empty);
        vSetIncident(E_TrfIncident.eWarning, false, String.Empty);
        vSetIncident(E_TrfIncident.eOutTime, false, String.Empty);
        pbModeTL = false;
        peMotionType = E_MotionType.eCar;
        // Clearing an incident with false leaves bInRace as it was (bInRace && true), so this line
        // is what returns the player to the race after a reset.
        pxTrfInc.bInRace = true;
    }

    // End race mode
    public static void vEndRace(E_EndGame e_Mode)
    {
        // Cars are disabled before the delay, so they stop at once while the wait image shows for
        // 2 seconds.
        kVars.vCarsStop();
        Timing.RunCoroutine(kVars.ieEndRace(e_Mode, 2.0f));
    }

    // Reload level
    public static void vReloadLevel()
    {
        Scene actualScene = SceneManager.GetActiveScene();
        SceneManager.LoadScene(actualScene.name);
    }

    // Coroutine that ends game
    private static System.Collections.Generic.IEnumerator<float> ieEndRace(E_EndGame e_Mode, float f_Delay_s)
    {
        // The wait image is shown before the delay and hidden again after the switch has run.
        kVars.vShowWait(true);
        yield return Timing.WaitForSeconds(f_Delay_s);
        switch (e_Mode)
        {
            case E_EndGame.eQuit:
                vGameStop();
                Application.Quit();
                break;
            case E_EndGame.eReload:
                vGameStop();
                // Build index 0, the same value as E_Scenes.eScMain.
                SceneManager.LoadScene(0);
                break;
            case E_EndGame.eGarage:
                vGameStop();
                // Build index 1, the same value as E_Scenes.eScGarage.
                SceneManager.LoadScene(1);
                break;
            case E_EndGame.eShowResult:
                scpUIManager scpCurrent = UnityEngine.Object.FindObjectOfType<scpUIManager>();
                if (scpCurrent != null)
                {
                    // Passes eGameOver as the new state and the current peGameState as the
                    // previous one; peGameState itself is not changed here.
                    scpCurrent.vGameManager_GameStateChanged(kVars.E_GameState.eGameOver, kVars.peGameState);
                }
                else
                {
                    Debug.Log("HORROR vEndRace");
                }
                break;
            default:
                break;
        }
        kVars.vShowWait(false);
    }

    // Show/Hide waiting image. Kept once found: the tag search skips it after hiding made it inactive.
    static GameObject goWait;
    /// <summary>
    /// GetComponentsInChildren includes the root and, with true, inactive children, so the whole
    /// wait image is shown or hidden, root included.
    /// </summary>
    private static void vShowWait(bool b_Mode)
    {
        if (goWait == null) goWait = GameObject.FindGameObjectWithTag(SZ_tgWait);
        if (goWait != null)
        {
            Transform[] trfAll = goWait.GetComponentsInChildren<Transform>(true);
            foreach (Transform trf in trfAll)
            {
                kVars.vSetActive(trf, b_Mode);
            }
        }
        else
        {
            Debug.Log("ERROR: wait image not founded");
        }
    }

    // Stop all cars
    private static void vCarsStop()
    {
        // Everything sits in one try, so if iterating plkCarValues throws (for example while it is
        // still null), the player stop below is skipped and only a log line is written.
        try
        {
            foreach (kCarValues item in kVars.plkCarValues)
            {
                item.enabled = false;
            }

            {
                // Stop Player
                GameObject oPlayer = GameObject.FindGameObjectWithTag(SZ_Player);
                // The player is found by tag; its joystick controller and its own kCarValues are
                // each disabled only if present.
                if (oPlayer != null)
                {
                    // Move joystick
                    scpWPCarJoystickCtrl scPlayer = oPlayer.GetComponent<scpWPCarJoystickCtrl>();
                    if (scPlayer != null)
                    {
                        scPlayer.enabled = false;
                    }

                    // Crono
                    kCarValues kcPlayer = oPlayer.GetComponent<kCarValues>();
                    if (kcPlayer != null)
                    {
                        kcPlayer.enabled = false;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR: " + ex.ToString());
        }
    }

    // Stop game
    private static void vGameStop()
    {
        try
        {
            // Runs after the 2-second wait, disabling the cars again and then stopping every
            // Timing coroutine.
            vCarsStop();
            vKillCoroutines();
        }
        catch (Exception ex)
        {
            Debug.Log("ERROR: " + ex.ToString());
        }
    }

    // Show/Hide GO
    public static void vSetActive(GameObject o_Obj, bool b_mode)
    {
        if(o_Obj != null)
            kVars.vSetActive(o_Obj.transform, b_mode);
    }
    /// <summary>
    /// Any exception from SetActive is caught and logged instead of propagating.
    /// </summary>
    public static void vSetActive(Transform t_Obj, bool b_State)
    {
        try
        {
            if (t_Obj != null)
                t_Obj.gameObject.SetActive(b_State);

        }
        catch (Exception exc)
        {
            Debug.Log(exc.ToString());
        }
    }
    /// <summary>
    /// Toggles from activeSelf, so the result does not depend on whether a parent is active.
    /// </summary>
    public static void vSwapActive(Transform t_Obj)
    {
        if (t_Obj != null)
            t_Obj.gameObject.SetActive(!t_Obj.gameObject.activeSelf);
    }

    // Damping
    public static float fSmooth(float f_Curr, float f_Wanted, float f_Delta)
    {
        // Steps f_Curr toward f_Wanted by at most f_Delta: curr 10, wanted 4, delta 2 gives 8;
        // curr 5, wanted 4, delta 2 is within delta and snaps to 4.
        float fRes = f_Wanted;
        if (Mathf.Abs(f_Curr - f_Wanted) <= f_Delta)
        {
        }
        else if (f_Curr > f_Wanted)
        {
            fRes = f_Curr - f_Delta;
        }
        else if (f_Curr < f_Wanted)
        {
            fRes = f_Curr + f_Delta;
        }
        return fRes;
    }

    // Even interval
    public static bool bIsPar(int i_Val)
    {
        // Also true for negative even values: -4 % 2 is 0, while -3 % 2 is -1.
        return (i_Val % 2 == 0);
    }

    // Format to crono
    public static string szFormatCrono(double d_Time_s)
    {
        TimeSpan t = TimeSpan.FromSeconds(d_Time_s);
        // Only the Minutes and Seconds components are shown, so hours are dropped and fractions
        // truncated: 3725.9 s is 1 h 2 min 5 s and prints "02:05".
        string szRes = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        return szRes;
    }

    // Multa to id for UI
    public static int iMutlta2Id(kVars.E_Multas e_Multa)
    {
        // Any value not matched below, such as eNone, maps to 0.
        int iRes = 0;
        switch (e_Multa)
        {
            case kVars.E_Multas.eSL:
                iRes = 1;
                break;
            case kVars.E_Multas.eTL:
                iRes = 2;
                break;
            case kVars.E_Multas.eRisk:
                iRes = 3;
                break;
            default:
                break;
        }
        return iRes;
    }

    // Incident manager
    public static void vSetIncident(kVars.E_TrfIncident e_Inc, bool b_Status, string sz_Verbose)
    {
        // eAgent writes bSpLimit. eAgent and eWarning never touch bInRace; the other cases clear
        // it when the status is true and never set it back, so a player who is out stays out until
        // vResetValues.
        switch (e_Inc)
        {
            case E_TrfIncident.eAgent:
                pxTrfInc.bSpLimit = b_Status;
                break;
            case E_TrfIncident.eCollision:
                pxTrfInc.bAccident = b_Status;
                pxTrfInc.bInRace = pxTrfInc.bInRace && !b_Status;
                break;
            case E_TrfIncident.eSprModeUsed:
                pxTrfInc.bSprModeUsed = b_Status;
                pxTrfInc.bInRace = pxTrfInc.bInRace && !b_Status;
                break;
            case E_TrfIncident.eTrfJam:
                pxTrfInc.bTrfJam = b_Status;
                pxTrfInc.bInRace = pxTrfInc.bInRace && !b_Status;
                break;
            case E_TrfIncident.eWarning:
                pxTrfInc.bWarning = b_Status;
                break;
            case E_TrfIncident.eOutTime:
                pxTrfInc.bOutTime = b_Status;
                pxTrfInc.bInRace = pxTrfInc.bInRace && !b_Status;
                break;
            default:
                break;
        }

        // The UI is notified on every call, including calls that clear an incident, with the same
        // verbose text.
        scpUIManager scUI = UnityEngine.Object.FindObjectOfType<scpUIManager>();
        if (scUI != null)
        {
            scUI.vShowIncident(e_Inc, sz_Verbose);
        }
        else
        {
            Debug.Log("ERROR no scpUIManager vSetIncident");
        }       
    }
    public static void vShowConsoleMsg(string sz_Verbose)
    {
        scpUIManager scUI = UnityEngine.Object.FindObjectOfType<scpUIManager>();
        if(scUI != null)
        {
            scUI.vShowConsoleMsg(sz_Verbose);
        }
        else
        {
            Debug.Log("ERROR no scpUIManager vShowConsoleMsg");
        }
    }

    // Show/Hide springs
    public static bool pbShowSprings = true;

    // Set springs mode
    public static void vSetSprings(E_MotionType e_Type)
    {
        scpUIManager scUI = UnityEngine.Object.FindObjectOfType<scpUIManager>();
        if (scUI != null)
        {
            scUI.vSetSprings(e_Type);
        }
        else
        {
            Debug.Log("ERROR no scpUIManager vSetSprings");
        }
    }

    // Stop all timing coroutines
    public static void vKillCoroutines()
    {
        Timing.KillCoroutines();
    }

    // Get child by tag
    public static Transform tGetChildTag(Transform t_Parent, string sz_Tag)
    {
        Transform tImg = null;
        // Searches the parent itself and inactive descendants and returns the first match in the
        // returned order, or null if no transform has the tag.
        Transform[] tImgs = t_Parent.GetComponentsInChildren<Transform>(true);
        foreach(Transform item in tImgs)
        {
            if(item.tag == sz_Tag)
            {
                tImg = item;
                break;
            }
        }
        return tImg;
    }

    /// <summary>
    /// vResetValues sets this back to false for each new game.
    /// </summary>
    public static bool pbModeTL = false;
    public static bool pbShowTLs = true;

    // Cars for Traffic Jam detection
    public static int piNCars = 10;
    
    // Constant for Dst calculation
    public static float pfDstCfte = 1.0f;

    // Speed limit for TL
    public static int piSpeedLimit_Kmh = I_SpLIMIT_Kmh;

    public static bool pbSplashShowed = false;

    // Show/Hide of info text box
    public static bool pbShowHelp = true;

    // Collision
    public static void vSetCollision()
    {
        vSetIncident(E_TrfIncident.eCollision, true, String.Empty);
    }

    // Check TJ for cars
    public static bool bCheckTJ()
    {
        bool bRes = false;
        // Returns true as soon as any of the first piNCars entries is true.
        if(pabCarsStopN.Length > 0)
        {
            for (int i = 0; i < piNCars; i++)
            {
                if(kVars.pabCarsStopN[i])
                {
                    bRes = true;
                    break;
                }
            }
        }
        return bRes;
    }

    // Get next value in enum
    public static T eGetNextValue<T>(T eIn)
    {
        // Enum.GetValues returns the members sorted by value, and the result wraps from the last
        // to the first: E_GameState.eGameOver gives ePrepare. A value not in the array makes
        // IndexOf return -1, so the first member is returned.
        T[] tValues = (T[])Enum.GetValues(typeof(T));
        int j = Array.IndexOf<T>(tValues, eIn) + 1;
        return (tValues.Length == j) ? tValues[0] : tValues[j];
    }
}
