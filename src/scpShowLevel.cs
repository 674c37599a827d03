/*
 * Drives two gauge needles, each of which sweeps toward an angle set by an efficiency level. Start
 * derives the degrees per level from the angle range and sets the driver target. Update then turns
 * each needle a fixed step per frame until it is within a degree of its target. Setting a level
 * only changes the target, so the motion happens over later frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

public class scpShowLevel : MonoBehaviour
{
    [SerializeField]
    RectTransform guirtNeedle;
    [SerializeField]
    RectTransform guirtNeedleLevel;

    [SerializeField]
    float gfDeltaAngDrv_sxg;
    float gfDeltaAngDrv_Eff;
    float gfDeltaAngDrv_Cur;

    [SerializeField]
    float gfDeltaAngLvl_sxg;
    float gfDeltaAngLvl_Eff;
    float gfDeltaAngLvl_Cur;

    [SerializeField]
    E_EfficiencyLvl geEffDriver;
    [SerializeField]
    E_EfficiencyLvl geEffLevel;
    [SerializeField]
    Vector2 gv2AngleRange_sxg = new Vector2(15, 165);

    [SerializeField] [Range(.1f, 5)]
    float gfSpNeedle = .5f;
 //----------------------------------------------------------------------------  #Monos

    void Start()
    {
        // Must run before vSetLevelDriver, which multiplies by the step computed here.
        vSetupEfLevel();
        vSetLevelDriver(geEffDriver);
    }

    void Update()
    {
        vMoveNdDrv();
        vMoveNdLvl();
    }
 //----------------------------------------------------------------------------  #External

    public void vSetLevelDriver(E_EfficiencyLvl e_EfLevel)
    {
        geEffDriver = e_EfLevel;
        int iL = (int)geEffDriver;
        // The target is the range start plus one step per level: with 15..165 and six levels the
        // step is 30, so level 2 aims at 75 degrees.
        gfDeltaAngDrv_Eff = gv2AngleRange_sxg.x + gfDeltaAngDrv_sxg * iL;
    }

    public void vSetLevelLevel(E_EfficiencyLvl e_EfLevel)
    {
        geEffLevel = e_EfLevel;
        int iL = (int)geEffLevel;
        // Uses the same per-level step as the driver needle; until this is called the level target
        // stays 0 and this needle does not move.
        gfDeltaAngLvl_Eff = gv2AngleRange_sxg.x + gfDeltaAngDrv_sxg * iL;
    }
 //----------------------------------------------------------------------------  #Private
    void vSetupEfLevel()
    {
        gfDeltaAngDrv_Cur = 0;
        // Spreads the levels evenly, so the first sits at the range start and the last at its end.
        gfDeltaAngDrv_sxg = (gv2AngleRange_sxg.y - gv2AngleRange_sxg.x) / (kVars.N_EfLevels - 1);
    }

    void vMoveNdDrv()
    {
        float fDelta = gfDeltaAngDrv_Eff - gfDeltaAngDrv_Cur;
        // Truncation stops the move once the gap is under one degree: at 0.5 degrees per frame
        // toward 45, the needle halts at 44.5.
        if((int)fDelta == 0) { return; }

        // Moves gfSpNeedle degrees per frame up to the target, so sweep time depends on the frame rate.
        gfDeltaAngDrv_Cur = Mathf.MoveTowards(gfDeltaAngDrv_Cur, gfDeltaAngDrv_Eff, gfSpNeedle);

        // The angle is negated so that larger values turn the needle clockwise on screen.
        guirtNeedle.rotation = Quaternion.Euler(new Vector3(0, 0, -gfDeltaAngDrv_Cur));
    }

    void vMoveNdLvl()
    {
        float fDelta = gfDeltaAngLvl_Eff - gfDeltaAngLvl_Cur;
        if ((int)fDelta == 0) { return; }

        gfDeltaAngLvl_Cur = Mathf.MoveTowards(gfDeltaAngLvl_Cur, gfDeltaAngLvl_Eff, gfSpNeedle);

        guirtNeedleLevel.rotation = Quaternion.Euler(new Vector3(0, 0, -gfDeltaAngLvl_Cur));
    }
}
