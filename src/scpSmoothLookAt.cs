/*
 * Each LateUpdate with a target set, this enables the camera and places this object at the target
 * plus gv3Offset. It then turns the object toward the target, either gradually with Slerp or at
 * once with FromToRotation. With no target the camera is disabled. vSetTarget swaps the target,
 * taking effect on the next LateUpdate.
 */
using UnityEngine;

public class scpSmoothLookAt : MonoBehaviour {
        [SerializeField] private Transform gtTarget;
        [SerializeField] private Camera gscCam;
        private Color gcColor;
        [SerializeField] private float gfDamping = 6.0f;
        [SerializeField] private bool gbSmooth = true;
        [SerializeField] private float gfDistanceMin = 10f;
        [SerializeField] private Vector3 gv3Offset = Vector3.zero;
        private float gfAlpha = 1f;

    private Transform gtMe;
	void Awake() {
        gtMe = transform;
	}

    void Start() {
        if(gscCam == null) {
            gscCam = GetComponent<Camera>();
        }
    }

	void Update () {
    }

	void LateUpdate () {
		if(gtTarget) {
            if(gscCam != null) {
                gscCam.enabled = true;
            }
            gtMe.position = gtTarget.position + gv3Offset;
			if(gbSmooth) {
                Quaternion rotation = Quaternion.LookRotation(gtTarget.position - gtMe.position);
				// The Slerp fraction is deltaTime times gfDamping. At 60 fps with damping 6, each
				// frame covers a tenth of the remaining angle.
				gtMe.rotation = Quaternion.Slerp(gtMe.rotation,rotation,Time.deltaTime * gfDamping);
			}
			else {
				// The rotation maps the local back direction, -forward, onto the direction to the
				// target, so the object's back faces it.
				gtMe.rotation = Quaternion.FromToRotation( -Vector3.forward,
							( gtTarget.position - gtMe.position).normalized);
			}
		}
        else if(gscCam != null) {
            gscCam.enabled = false;
        }
	}

    public void vSetTarget(Transform t_New) {
        gtTarget = t_New;
    }
}
