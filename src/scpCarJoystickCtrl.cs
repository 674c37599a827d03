/*
 * Drives the player car along a scpPath from joystick input. Each Update turns the stick's
 * vertical axis into a wanted speed, eases the real speed toward it, converts that speed to a
 * distance for the frame and moves the car that far along the path. The route distances and the
 * current waypoint are fields inherited from kCarValues, and after each move they are copied to
 * the scnDmpFctFllwr on the same object.
 */
using UnityEngine;
using ElroTor;

[RequireComponent(typeof(scnDmpFctFllwr))]
public class scpCarJoystickCtrl : kCarValues {
    [Range(0.01f, 1f), SerializeField] private float gfAcel_ms = 0.1f;
    [Range(0.01f, 1f), SerializeField] private float gfBrake_ms = 0.1f;
    [SerializeField] private float gfSpeedCft = 0.5f;

    [SerializeField] private UIJoystick gscJoystick;
    [SerializeField] private scpCarAnimatorCtr gscAnimator;
    public scpPath pscPath;

    [SerializeField] public float gfSmoothTime = 0.3f;
    private float gfSpWanted_ms;
    private float gfVelocity;
    private float gfDelta;
    private scnDmpFctFllwr gscSFFr;
    private Transform gtMe;

    private void Start() {
        gtMe = transform;
        gscSFFr = GetComponent<scnDmpFctFllwr>();

        vSetup();
    }

    private void Update() {
        // Pushing up accelerates and pulling down brakes. For example, vertical 1, gfAcel_ms 0.1,
        // gfSpeedCft 0.5 and a 0.02 s frame raise the wanted speed by 0.001.
        if(gscJoystick.vertical > 0) {
            gfSpWanted_ms += gfAcel_ms * gscJoystick.vertical * gfSpeedCft * Time.deltaTime;
        } else if(gscJoystick.vertical < 0) {
            gfSpWanted_ms += gfBrake_ms * gscJoystick.vertical * gfSpeedCft * Time.deltaTime;
        }
        // The wanted speed never drops below 0, so the car cannot reverse, and it is capped at a
        // fixed ceiling.
        gfSpWanted_ms = Mathf.Clamp(gfSpWanted_ms, 0, 33.333336f);

        // gfVelocity is SmoothDamp's running state and must persist between frames; gfSmoothTime
        // sets how far the real speed lags the wanted one.
        pfDeltaSpeed_ms = Mathf.SmoothDamp(pfDeltaSpeed_ms, gfSpWanted_ms, ref gfVelocity, gfSmoothTime);
        gfDelta = pfDeltaSpeed_ms * Time.deltaTime;

        if(gfDelta != 0) {
            gtMe.position = v3AddPkm(gfDelta);
            vCtr2Dmp();
        }
    }

    private void FixedUpdate() {
        // The distance is floored at 0, so the wheels are never driven backwards.
        gscAnimator.vSetAnimatorWheels(Mathf.Max(0, gfDelta));
    }

    private void vSetup() {
        piWPCurr = 1;
        pfPkmTot = 0;
        pfPkmPar = 0;
        pv3LookingTo = Vector3.zero;
    }

    /// <summary>
    /// Adds the distance to both the total and the in-segment distance, then asks the path for the
    /// matching position. When the path reports a new waypoint, the in-segment distance becomes the
    /// value the path returns, and the car turns toward that waypoint.
    /// </summary>
    private Vector3 v3AddPkm(float f_Delta) {
        Vector3 vRet = gtMe.position;
        if(f_Delta != 0) {
            pfPkmTot += f_Delta;
            pfPkmPar += f_Delta;
            int i_WP;
            float f_Pk;
            vRet = pscPath.v3GetPathPosPar(piWPCurr, pfPkmPar, out i_WP, out f_Pk);
            if(i_WP != piWPCurr) {
                piWPCurr = i_WP;
                pfPkmPar = f_Pk;
                vLookFront();
            }
        }
        return vRet;
    }

    /// <summary>
    /// Followers read the leader's position from this component, so it has to be refreshed after
    /// every move.
    /// </summary>
    public void vCtr2Dmp() {
        gscSFFr.piWPCurr = piWPCurr;
        gscSFFr.pfPkmPar = pfPkmPar;
        gscSFFr.pfPkmTot = pfPkmTot;
    }

    public void vLookFront() {
        pv3LookingTo = pscPath.v3GetWPPos(piWPCurr);
        gtMe.LookAt(pv3LookingTo);
    }
}
