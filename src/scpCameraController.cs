/*
 * Moves a follow camera according to the mode stored in the shared kVars.peCamPos. gav3Offset is
 * indexed by that enum's integer value, so it needs an entry for every mode. Driver mode snaps to
 * gtDriverPos plus offset and looks at gtPointer. Top and bottom modes smooth-damp toward gtTarget
 * plus offset plus the slider height and look at the target. vSetMode and vNextMode change the
 * mode and focus, and vSetCamHeight feeds in a UI slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class scpCameraController : MonoBehaviour {
	[Header("Camera")]
	private Camera gscCam;
	[SerializeField] private Transform gtTarget;
	[SerializeField] private Transform gtPointer;
	[SerializeField] private Transform gtDriverPos;
	private Transform gtFocus;
	[SerializeField] private Vector3[] gav3Offset;
	[SerializeField] private Vector3 gv3SlCamHeight = Vector3.up;
	private float gfTimeInSmooth;

	[SerializeField] private Vector3 gv3PosFOV = new Vector3(0.1f,-100,-100f);

	[SerializeField] private bool gbBlurEffect = true;

	private Transform gtMe;
	private Vector3 gv3PosWanted = Vector3.zero;
	[SerializeField] private float gfSmoothTime = 0.3f;
	private Vector3 gv3Velocity = Vector3.zero;
	[SerializeField] private float gfRotDamping = 6.0f;

	private void Awake() {
		gtMe = transform;
        // The focus starts as gtTarget, so Start places the camera relative to the target whatever
        // the current mode is.
        gtFocus = gtTarget;
	}

	void Start() {
		gtMe.position = gtFocus.position + gav3Offset[(int)kVars.peCamPos];
		gtMe.LookAt(gtFocus);
		if(gscCam == null) {
            gscCam = gtMe.GetComponent<Camera>();
        }
	}

    void Update ()
    {
		// Once the state is eGameOver, the camera stops moving and stays where it was.
		if(kVars.peGameState != kVars.E_GameState.eGameOver){
			gfTimeInSmooth += Time.deltaTime;
			switch(kVars.peCamPos) {
			case kVars.E_CamPos.eDriver:
				gv3PosWanted = gtFocus.position + gav3Offset[(int)kVars.peCamPos];
				gtMe.position = gv3PosWanted;
				gtMe.LookAt(gtPointer);
				break;
			case kVars.E_CamPos.eTop:
			case kVars.E_CamPos.eBottom:
				gv3PosWanted = gtFocus.position + gav3Offset[(int)kVars.peCamPos] + gv3SlCamHeight;
				// SmoothDamp carries gv3Velocity between frames and closes most of the gap in
				// about gfSmoothTime, 0.3 seconds by default.
				gtMe.position = Vector3.SmoothDamp(gtMe.position,gv3PosWanted,ref gv3Velocity,gfSmoothTime);
				gtMe.LookAt(gtFocus);
				break;
			}
		}
    }

	public void vSetMode(kVars.E_CamPos e_New) {
		kVars.peCamPos = e_New;
		switch(kVars.peCamPos) {
		case kVars.E_CamPos.eDriver:
			gtFocus = gtDriverPos;
			// Only the x component of gv3PosFOV is used. Top and bottom modes do not reset the
			// field of view, so it keeps the driver value after leaving driver mode.
			gscCam.fieldOfView = gv3PosFOV.x;
			break;
		case kVars.E_CamPos.eTop:
		case kVars.E_CamPos.eBottom:
			gtFocus = gtTarget;
			if(gtFocus != null) {
				gtMe.LookAt(gtFocus);
			}
			break;
		}
		gfTimeInSmooth = 0f;
	}

	public void vNextMode() {
		vSetMode(kVars.eGetNextValue(kVars.peCamPos));
	}

	public void vSetCamHeight(Slider ui_Slider) {
		// A slider value of 5 lifts the top and bottom views by 5 m. Driver mode ignores this
		// height.
		gv3SlCamHeight = ui_Slider.value * Vector3.up;
	}
}
