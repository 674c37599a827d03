/*
 * Turns speed, wanted speed and a time stamp into the fuel used since the previous call (x) and a
 * rate (y). The time of each call is kept, so the first call measures from zero.
 */
using UnityEngine;

/// <summary>
/// Fuel consumption
/// </summary>
public class scpFuelCons : MonoBehaviour {
    [SerializeField]
    private AnimationCurve gxCCurve;

    private float gfTimeLast_s;
    private float gfMinSpeedLast_Kmh;
    private float gfConsSpDiffCfte_l100km = 1.0f;
    private float gfConsSpCfte_ls = 1.0f;

    private void Start()
    {
        vSetup();
    }

    public Vector2 v2EvaluateCons_ms(float f_Speed_ms, float f_SpWanted_ms, float f_Time_s)
    {
        return v2EvaluateCons_Kmh(f_Speed_ms*kVars.F_ms2Kmh, f_SpWanted_ms * kVars.F_ms2Kmh, f_Time_s);
    }

    public Vector2 v2EvaluateCons_Kmh(float f_Speed_Kmh, float f_SpWanted_Kmh, float f_Time_s)
    {
        Vector2 v2Cons = Vector2.zero;
        float fTimeDelta = f_Time_s - gfTimeLast_s;
        gfTimeLast_s = f_Time_s;
        float fSpDiff = f_Speed_Kmh - f_SpWanted_Kmh;
        bool bAccel = false;
        if (fSpDiff > 2) {
            bAccel = true;
        } else {
            bAccel = false;
        }

        float fConsTableMin = 0;
        float fConsDiffMin = 0;
        if (f_Speed_Kmh > 0 && !bAccel) {
            fConsTableMin = gxCCurve.Evaluate(f_Speed_Kmh);
            fConsDiffMin = gfConsSpDiffCfte_l100km * fSpDiff;
        }
        // Example: at 60 km/h with 70 wanted, the difference term is -10/6, so the curve value
        // wins unless it is under 1. More than 2 km/h above the wanted speed, or at zero speed,
        // only the floor of 1 remains.
        float fConsL100km = Mathf.Max(1, fConsTableMin, fConsDiffMin);
        // A rate of 6 over 0.5 s gives 6 × 0.00027777778 × 0.5 ≈ 0.00083.
        float fConsL = fConsL100km * gfConsSpCfte_ls * fTimeDelta;
        v2Cons.x = fConsL;
        v2Cons.y = fConsL100km;
        return v2Cons;
    }

    private void vSetup()
    {
        //l/100km
        gfConsSpDiffCfte_l100km = 0.16666667f;
        
        //l/s
        gfConsSpCfte_ls = 0.00027777778f;
    }
}
