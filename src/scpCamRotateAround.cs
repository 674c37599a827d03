/*
 * Orbits this camera around a point. vRotateAround moves the camera to a fixed offset from the
 * target, aims at it, stores it as the pivot and sets gbActive, after which LateUpdate turns the
 * camera around v3Dir through that pivot each frame. Before placing the camera it can disable
 * every camera other than Camera.main, and every other MonoBehaviour on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class scpCamRotateAround : Singleton<scpCamRotateAround> {
    [SerializeField] private bool gbDisableAllCams;
    [SerializeField] private bool gbDisableAllScripts;

    protected static scpCamRotateAround gscCurrent;
    /// <summary>
    /// When gscCurrent is null this only logs a message; it does not throw, and it still returns
    /// null.
    /// </summary>
    protected static scpCamRotateAround pscCurrent {
        get {
            if(gscCurrent == null) Debug.Log("scpCamRotateAround no loaded!!!");
            return gscCurrent;
        }
    }

    private bool gbActive;

    [SerializeField] private float gfDistance_m = 120f;
    [SerializeField] private float gfSpRot = 45f;
    [SerializeField] private float gfSpUpDown = 200f;
    [SerializeField] private Vector3 v3Dir = Vector3.up;
    [SerializeField] private Vector3 v3Point = Vector3.zero;

    private void LateUpdate() {
        if(gbActive) {
            // The angle is in degrees, so the default 45 per second completes one orbit in 8
            // seconds. Running in LateUpdate applies it after other scripts have moved things this
            // frame.
            transform.RotateAround(v3Point,v3Dir,gfSpRot * Time.deltaTime);
        }
    }

    public void vRotateAround(Transform t_Target) {
        vRotateAround(t_Target.position);
    }

    /// <summary>
    /// Keeps x and z and sets only the height, which ranges from 0.2 to 1.0 times gfDistance_m as
    /// Mathf.Sin goes from -1 to 1. With 120 m that is 24 m up to 120 m.
    /// </summary>
    private Vector3 v3PosNew(float f_Value) {
        Vector3 v3Pos = transform.position;
        return new Vector3(v3Pos.x,
                            gfDistance_m * (0.6f + 0.4f* Mathf.Sin(f_Value)),
                            transform.position.z);
    }

    public void vRotateAround(Vector3 v3_Target) {
        if(gbDisableAllCams) {
            foreach (Camera obCam in Camera.allCameras) {
                if(obCam != Camera.main) {
                    obCam.enabled = false;
                }
            }
        }
        if(gbDisableAllScripts) {
            MonoBehaviour[] ma_Scrips = gameObject.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour obSc in ma_Scrips) {
                // Skipping this component keeps its own LateUpdate orbit running.
                if(obSc != this) {
                    obSc.enabled = false;
                }
            }
        }
        // With the default 120 m the camera sits at target + (120, 120, 0), about 170 m away at 45
        // degrees above the target.
        transform.position = v3_Target + gfDistance_m * new Vector3(1f,1f,0f);
        transform.LookAt(v3_Target);
        v3Point = v3_Target;
        gbActive = true;
    }
}
