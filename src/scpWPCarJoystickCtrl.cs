/*
 * Drives a car along the route held by the required scnDmpFctFllwr, which also carries the shared
 * speed, distance and waypoint state. Each Update ramps the speed toward the slider value, turns
 * it into a frame distance and asks the route for the new position. When the route reports a new
 * waypoint index, the waypoint id and the partial distance are updated and the car turns to face
 * that waypoint. FixedUpdate hands the last frame distance to the wheel animation.
 */
using ElroTor;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(scnDmpFctFllwr))]
public class scpWPCarJoystickCtrl : MonoBehaviour
{
    [SerializeField]
    float gfAcel_ms = 1f;
    [SerializeField]
    float gfBrake_ms = 2f;
    [SerializeField]
    Slider gscSpSlider_Kmh;

    float gfVelocity;
    float gfDelta;
    [SerializeField]
    public float gfSmoothTime = .3f;
    [SerializeField]
    scpCarAnimatorCtr gscAnimator;
    /// <summary>
    /// Способ ведения
    /// </summary>
    public scnDmpFctFllwr pscSFFr;
    Transform gtMe;
    public bool pbActive 
    {
        get { return gbActive; }
        set { gbActive = value; }
    }

    bool gbActive;


    void Awake()
    {
        if (pscSFFr == null)  {
            pscSFFr = GetComponent<scnDmpFctFllwr>();
        }
    }

    void Start ()
    {
        gtMe = transform;

        vSetup();
        // A zero distance does not move the car; it only turns it toward waypoint 1, and the
        // returned position is unused.
        v3AddPkm(0);
	}
	
	void Update ()
    {
        // Switched off, the car stands still, so the wheels get no distance either.
        if (!gbActive) { gfDelta = 0; return; }

        // The slider is clamped to 0–120 km/h and turned into m/s.
        pscSFFr.pfSpWanted_ms = Mathf.Clamp (gscSpSlider_Kmh.value, 0, kVars.I_SpeedMax_Kmh) * kVars.F_Kmh2ms;

        float fAddSpeed = 0;
        if (pscSFFr.pfSpWanted_ms > pscSFFr.pfDeltaSpeed_ms) {
            // Example: wanting 10 m/s while at 9.99, with gfAcel_ms 1 and a 0.02 s frame, adds
            // min(0.02, 0.01) = 0.01 and lands exactly on the wanted speed.
            fAddSpeed += Mathf.Min(gfAcel_ms * Time.deltaTime, pscSFFr.pfSpWanted_ms - pscSFFr.pfDeltaSpeed_ms);
        } else if (pscSFFr.pfSpWanted_ms < pscSFFr.pfDeltaSpeed_ms) {
            fAddSpeed -= Mathf.Min(gfBrake_ms * Time.deltaTime, pscSFFr.pfDeltaSpeed_ms - pscSFFr.pfSpWanted_ms);
        }
        // Speed ramps by gfAcel_ms or gfBrake_ms per second, stops at the wanted speed and never
        // goes negative.
        pscSFFr.pfDeltaSpeed_ms = Mathf.Max (pscSFFr.pfDeltaSpeed_ms + fAddSpeed, 0);
        gfDelta = pscSFFr.pfDeltaSpeed_ms * Time.deltaTime;
        if (gfDelta != 0) {
            gtMe.position = v3AddPkm (gfDelta);
        }
    }
    void FixedUpdate()
    {
        gscAnimator.vSetAnimatorWheels(Mathf.Max(0, gfDelta));
    }

    void vSetup()
    {
        pscSFFr.piWPCurr = 1;
        pscSFFr.piWPCurrId = 0;
        pscSFFr.pfPkmTot = 0;
        pscSFFr.pfPkmPar = 0;
        pscSFFr.pv3LookingTo = Vector3.zero;

        pscSFFr.pfSpRecomended_ms = kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
        gbActive = true;
    }
    
    Vector3 v3AddPkm(float f_Delta)
    {
        Vector3 v3Pos = gtMe.position;
        if (f_Delta > 0) {
            pscSFFr.pfPkmTot += f_Delta;
            pscSFFr.pfPkmPar += f_Delta;
            int iCurr;
            float fPkmDist;
            // iCurr and fPkmDist come back from the route, and fPkmDist replaces the partial
            // distance only when the index changes.
            v3Pos = pscSFFr.pscRoute.v3GetPathPosPar(pscSFFr.piWPCurr, pscSFFr.pfPkmPar, out iCurr, out fPkmDist);
            if (iCurr != pscSFFr.piWPCurr) {                
                pscSFFr.piWPCurr = iCurr;
                // An index past the route's last entry gives an id of -1.
                pscSFFr.piWPCurrId = pscSFFr.piWPCurr >= pscSFFr.pscRoute.pliMyRoute.Count ? -1 : pscSFFr.pscRoute.pliMyRoute[pscSFFr.piWPCurr];
                pscSFFr.pfPkmPar = fPkmDist;
                vLookFront();
            }
        } else {
            vLookFront();
        }
        return v3Pos;
    }

    public void vLookFront()
    {
        pscSFFr.pv3LookingTo = pscSFFr.pscRoute.v3GetWPPos(pscSFFr.piWPCurr);
        gtMe.LookAt(pscSFFr.pv3LookingTo);
    }
}
