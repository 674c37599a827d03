/*
 * Renders the race HUD dials from a car's values: a speedometer with needles for current, wanted,
 * recommended and road-limit speed, a route-progress needle, and fuel and consumption sliders.
 * Start turns the angle and pixel ranges into per-unit steps that every drawing method multiplies
 * by. LateUpdate does nothing unless the race state is eRaceOn. While the race is on, it also adds
 * each frame's fuel use to the car and ends the race once the tank is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

public class scpTachometer : MonoBehaviour
{
    const string SZ_CrSpWanted = "CrSpWanted";
 //----------------------------------------------------------------------------  #Declare
    const string SZ_CrFuelIconB = "CrFuelIconB";
#region CAR VALUES

    [SerializeField] kCarValues gkCar;
    [SerializeField] scpFuelCons gscFuel;

#endregion CAR VALUES

#region _______ SPEEDOMETER ________

    [Header("__SPEEDOMETER__")]
	[SerializeField] RectTransform guirtNeedle;
    [Header("OJO: Divisible por entero")]
    [SerializeField] [Range(.1f, 2)]
    float giNeedleSpLim_Step = .5f;
    [SerializeField] RectTransform guirtNeedleSpLim;
    [SerializeField] RectTransform guirtNeedleSpWanted;
    float gfSpWanted_ms;
    [SerializeField] RectTransform guirtNeedleSpOptimus;
    [SerializeField] int giSpeedMax_Kmh = 120;
    [SerializeField] float gfNeedleSpLim_Kmh;
    [SerializeField] [Range(20, 120)]
    int giSpRoadLimit_Kmh = 50;
    float gfSpRoadLimit_ms;
    [SerializeField] float gfSpRecomended_ms;
    [SerializeField] Vector2 gv2AngleRange_sxg = new Vector2(0, 180);
    float gfDeltaAngSpeed_sxg_ms = 1;
    [SerializeField] Text guitxSpWanted;

    [SerializeField] Text guitxWP;
    [SerializeField] Text guitxPk;

    /// <summary> GAME MAX SPEED -> 120 = 33.333 m/s </summary>
    /// <summary> Deg = [Kmh/3.6] * [180/33.333] + 0 </summary>

    [SerializeField] float gfPathLength_m;
    [SerializeField] RectTransform guirtNeedlePathAv;
    [SerializeField] RectTransform guirtNeedlePathStEv;
    /// <summary>
    /// Stays negative until a route length is known; LateUpdate uses this sign to keep retrying
    /// vSetupPath.
    /// </summary>
    float gfDeltaAngPathAv_sxg = -1;

#endregion -------- ________ -------

#region _______ FUEL | ECONOMY ________

    [Header("__FUEL__")]
    [SerializeField]  Transform gtFuelIcon;
    /// <summary>
    /// Set once the remaining fuel drops below 0.5, and read by the blink coroutine as its loop
    /// condition.
    /// </summary>
    bool gbIconFuelBlinking;
    [SerializeField] RectTransform guirtFuelSldNeedle;
    [SerializeField] RectTransform guirtConsSldNeedle;
    float gfConsum;
    [SerializeField] Vector2 gv2OffsetMinMax = Vector2.zero;
    float gfDeltaSlFuel_px = 1;
    float gfDeltaSlCons_px = 1;

#endregion --------- ________ --------
#region ---- V A L U E   U P D A T I N G ----

    void Start()
    {        
        if (gscFuel == null)
         { gscFuel = gkCar.transform.GetComponent<scpFuelCons>(); }

        // These steps must exist before Update and LateUpdate draw anything; vSetupSpeed also
        // stores the road limit in m/s that the recommended needle is clamped to.
        vSetupSpeed();
        vSetupFuelSld();
        vSetupConsSld();
    }

    void Update()
    {
        // The stored value is the clamped one, so a car value above the road limit or below 0
        // makes this redraw on every frame.
        if (gkCar.pfSpRecomended_ms != gfSpRecomended_ms)
        { vSetSpRecomendedNeedle(); }
    }

    void LateUpdate()
    {
        if (kVars.peGameState != kVars.E_GameState.eRaceOn)
        { return; }
#region :::____ SPEEDOMETER ____:::
        // Assuming F_ms2Kmh is 3.6, a 0..180 range over a 120 km/h top speed gives 5.4 degrees per
        // m/s, so 10 m/s points at 54 degrees.
        float fAngSpeed = gv2AngleRange_sxg.x + gfDeltaAngSpeed_sxg_ms * gkCar.pfDeltaSpeed_ms;
        guirtNeedle.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngSpeed));

        guitxWP.text = gkCar.piWPCurr.ToString() + "-" + gkCar.piWPCurrId.ToString();
        guitxPk.text = gkCar.pfPkmTot.ToString("00000");

        // Until the route reports a positive length, the progress needle is not drawn and setup is
        // retried each frame.
        if (gfDeltaAngPathAv_sxg <= 0)
            { vSetupPath(); }
        else
        {
            // At the full path length this reaches the range end.
            float fAngPath = gv2AngleRange_sxg.x + gfDeltaAngPathAv_sxg * gkCar.pfPkmTot;
            guirtNeedlePathAv.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngPath));
        }

        if (giSpRoadLimit_Kmh != kVars.piSpeedLimit_Kmh)
        { vSetSpRoadLimit_Kmh(kVars.piSpeedLimit_Kmh); }
        if (gfSpWanted_ms != gkCar.pfSpWanted_ms)
        { vSetSpWanted(gkCar.pfSpWanted_ms); }
        // The wanted-speed needle shows only while the car is more than 0.2 m/s away from that
        // speed.
        if (Mathf.Abs(gfSpWanted_ms - gkCar.pfDeltaSpeed_ms) > .2f)
        { kVars.vSetActive(guirtNeedleSpWanted.transform, true); }
        else
        { kVars.vSetActive(guirtNeedleSpWanted.transform, false); }

        vSetNeedleSpLimit_Kmh(giSpRoadLimit_Kmh);

#endregion  -------- -------
#region :::____ CONSUM & FUEL ____:::

        vFuelConsum();

        vShowFuelSld();
        vShowConsSld();

        // An empty tank ends the race to the garage and disables this component, which stops all
        // further dial updates.
        if ((kVars.I_FuelBoxMax_l - gkCar.pfFuelCons_l) <= 0 )
        { kVars.vEndRace(kVars.E_EndGame.eGarage); enabled = false; }

#endregion __________ __________
    }
#endregion -- V A L U E   U P D A T I N G --
#region ---- P U B L I C ----

    void vFuelConsum()
    {
        // x is added to the car's running fuel total and y replaces pfCons_L100Km.
        Vector2 v2UpdCons = gscFuel.v2EvaluateCons_ms(gkCar.pfDeltaSpeed_ms, gkCar.pfSpWanted_ms, Time.time);
        gkCar.pfFuelCons_l += v2UpdCons.x;
        gkCar.pfCons_L100Km = v2UpdCons.y;
    }

    #region _____ SPEEDOMETER ______

    #region _______ RECOMMENDED ________

        void vSetSpRecomendedNeedle()
        {
            // Clamped between 0 and the road limit, so the recommended needle never points past
            // that limit.
            gfSpRecomended_ms = Mathf.Clamp(gkCar.pfSpRecomended_ms, 0, gfSpRoadLimit_ms);

            float fAngRed = gv2AngleRange_sxg.x + gfDeltaAngSpeed_sxg_ms * gfSpRecomended_ms;
            guirtNeedleSpOptimus.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngRed));
        }

    #endregion ------- ________ -------

    void vSetupSpeed()
    {
        // The scale runs from 0 m/s to the top speed, which is converted from km/h.
        gfDeltaAngSpeed_sxg_ms = (gv2AngleRange_sxg.y - gv2AngleRange_sxg.x) / ((kVars.I_SpeedMax_Kmh / kVars.F_ms2Kmh) - 0);
        vSetSpRoadLimit_Kmh(giSpRoadLimit_Kmh);
    }

    #endregion __ SPEEDOMETER __
    #region _____ ECONOMY ______

        void vSetupFuelSld()
        {
            // gv2OffsetMinMax.x is the empty position and y the full one, so dividing by the tank
            // size gives pixels per litre.
            gfDeltaSlFuel_px = (gv2OffsetMinMax.y - gv2OffsetMinMax.x) / (kVars.I_FuelBoxMax_l - 0);
        }

        void vSetupConsSld()
        {
            gfDeltaSlCons_px = (gv2OffsetMinMax.y - gv2OffsetMinMax.x) / (kVars.F_FuelConsMax_l100km - 0);
        }

        void vShowFuelSld()
        {

        #region _______ SLIDER ________

            // Remaining fuel sets the position, so a full tank sits at y and an empty one at x.
            float fOfset = gv2OffsetMinMax.x + (kVars.I_FuelBoxMax_l - gkCar.pfFuelCons_l) * gfDeltaSlFuel_px;

            Vector2 v2Pos = guirtFuelSldNeedle.anchoredPosition;
            v2Pos.y = fOfset;
            guirtFuelSldNeedle.anchoredPosition = v2Pos;

        #endregion --------- ________ ----------

        #region _______ LOW LEVEL ________

            if (!gbIconFuelBlinking)
            {
                // Starts blinking only once; nothing here clears the flag, so the icon keeps
                // toggling every second.
                gbIconFuelBlinking = kVars.I_FuelBoxMax_l - gkCar.pfFuelCons_l < .5f;
                if(gbIconFuelBlinking)
                { Timing.RunCoroutine(ieIconFuelBlinking(1), gameObject.GetInstanceID(), SZ_CrFuelIconB); }
            }

        #endregion ------- ________ -------
        }

        void vShowConsSld()
        {
            // The slider follows a value smoothed by kVars.fSmooth rather than the raw per-frame
            // figure.
            gfConsum = kVars.fSmooth(gfConsum, gkCar.pfCons_L100Km, 1);
            float fOfset = gv2OffsetMinMax.x + gfConsum * gfDeltaSlCons_px;

            Vector2 v2Pos = guirtConsSldNeedle.anchoredPosition;
            v2Pos.y = fOfset;
            guirtConsSldNeedle.anchoredPosition = v2Pos;
        }

    #endregion __ ECONOMY ____

    void vSetupPath()
    {
        if(gkCar.pscRoute.pfPathLength_m > 0)
        { vCalulatePathDelta(gkCar.pscRoute.pfPathLength_m); }
   }

    public void vCalulatePathDelta(float f_Dst_m)
    {

        gfPathLength_m = f_Dst_m;
        // Degrees per unit of route distance; vSetupPath calls this only with a length above 0.
        gfDeltaAngPathAv_sxg = (gv2AngleRange_sxg.y - gv2AngleRange_sxg.x) / gfPathLength_m;
    }

    public void vSetStEv(float f_Pk_m)
    {

        float fPkStEv = Mathf.Min(f_Pk_m, gfPathLength_m);        
        float fAngStEv = gv2AngleRange_sxg.x + gfDeltaAngPathAv_sxg * fPkStEv;

        guirtNeedlePathStEv.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngStEv));
    }

    void vSetSpRoadLimit_Kmh(int i_NewSpLimit_Kmh)
    {
        giSpRoadLimit_Kmh = i_NewSpLimit_Kmh;
        gfSpRoadLimit_ms = giSpRoadLimit_Kmh * kVars.F_Kmh2ms;
    }

    void vSetSpWanted(float f_SpWanted_ms)
	{
        gfSpWanted_ms = f_SpWanted_ms;

        float fAngSpWa = gv2AngleRange_sxg.x + gfDeltaAngSpeed_sxg_ms * gfSpWanted_ms;
        guirtNeedleSpWanted.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngSpWa));
        guitxSpWanted.text = Mathf.FloorToInt(gfSpWanted_ms * kVars.F_ms2Kmh).ToString();

        // Shows the wanted-speed text for 3 s from the latest change.
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrSpWanted);
        Timing.RunCoroutine(ieShowSpWanted(3), gameObject.GetInstanceID(), SZ_CrSpWanted);
    }

    IEnumerator<float> ieShowSpWanted(float f_Delay_s)
    {
        kVars.vSetActive(guitxSpWanted.transform, true);
        yield return Timing.WaitForSeconds(f_Delay_s);
        kVars.vSetActive(guitxSpWanted.transform, false);
    }

    void vSetNeedleSpLimit_Kmh(int i_SpLimit_Kmh)
    {
        if (i_SpLimit_Kmh == gfNeedleSpLim_Kmh)
        { return; }
        
        // Moves one step per frame toward the new limit, so the needle sweeps instead of jumping.
        int iSng = (int)Mathf.Sign(i_SpLimit_Kmh - gfNeedleSpLim_Kmh);
        gfNeedleSpLim_Kmh += iSng * giNeedleSpLim_Step;

        float fAngSpLim = gv2AngleRange_sxg.x + gfDeltaAngSpeed_sxg_ms * (gfNeedleSpLim_Kmh * kVars.F_Kmh2ms);
        guirtNeedleSpLim.rotation = Quaternion.Euler(new Vector3(0, 0, -fAngSpLim));
    }

    IEnumerator<float> ieIconFuelBlinking(float f_Delay_s) 
    {
        bool bVis = true;

        // The icon is shown first and then alternates every f_Delay_s seconds.
        while (gbIconFuelBlinking)
        {
            kVars.vSetActive(gtFuelIcon, bVis);
            bVis = !bVis;
            yield return Timing.WaitForSeconds(f_Delay_s);
        }

    }

#endregion -- P U B L I C -
}
