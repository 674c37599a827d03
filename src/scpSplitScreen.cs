/*
 * Keeps a fixed-angle camera on one or two player transforms and splits the view when they drift
 * far apart. In split mode the primary camera follows player 1, a copy of it follows player 2, and
 * a mask plane turned toward the players is shown in front of the copy. Awake runs setup, which
 * finds the mask and separator among the children, replaces audio listeners with one of its own
 * and clones the camera. Awake then disables the component, so LateUpdate runs only after other
 * code enables it. vSetTarget fills the two slots and repeats setup if it had failed. Each
 * LateUpdate recomputes the players' midpoint, switches split mode on or off, and places the
 * cameras and mask.
 */
using UnityEngine;

public class scpSplitScreen : MonoBehaviour {

    public bool pbIsInitialized { get; private set; }
    public bool pbIsSplitscreenOn { get; private set; }

    public Transform ptMainPlayer {
        get {
            if (ptPlayer1) {
                return ptPlayer1;
            }
            else if (ptPlayer2) {
                return ptPlayer2;
            }
            return null;
        }
    }

    public int piNumPlayers {
        get {
            // Unity's object-to-bool test counts a missing or destroyed transform as absent.
            return (ptPlayer1?1:0) + (ptPlayer2?1:0);
        }
    }

    public Vector3 pv3CameraRotationDesired;
    public Camera pscPrimaryCamera;
    public float pfCameraDistance = 30.0f;
    public float pfTriggerDistance = 10.0f;
    public Transform ptPlayer1;
    public Transform ptPlayer2;
    public bool gbShowSeparator;

    AudioListener gscAudioListener;
    private Vector3 gv3CameraDisplacement2D;
    Quaternion gqCameraQuaternion;
    Vector3 gv3CameraTarget1;
    Vector3 gv3CameraTarget2;
    Vector3 gv3CentralPosition;
    Vector3 gv3DistanceBetweenPlayers;

    bool gbIsSeparatorUsable = false;
    int giMaskLayer;
    float gfMaskOffset;
    Vector3 gv3MaskScale;
    Transform gtMaskTransform;
    Vector2 gv2ScreenDisplacement2D;
    Camera gscSecondaryCamera;
    Material gmSeparatorMaterial;
    MeshRenderer gscSeparatorRenderer;
    MeshRenderer gscSplitScreenMask;

    void Awake() {
        vSetup();
        enabled = false;
    }

    void LateUpdate() {
        if (!pbIsInitialized) {
            return;
        }

        // With no player there is nothing to follow. A single player is the central position, at
        // zero distance from itself, so the check below stops split screen and the primary camera
        // alone follows them.
        if (piNumPlayers < 1) return;

        //position is based on central position
        vSetCentralPosition();
        gscAudioListener.transform.position = gv3CentralPosition;
        // With two players this is half the vector from player 1 to player 2: players at (0,0,0)
        // and (30,0,0) give a midpoint of (15,0,0) and a distance of (15,0,0).
        gv3DistanceBetweenPlayers = gv3CentralPosition - ptMainPlayer.position;

        //checks if splitscreen is on or off
        vPerformSplitscreenCheck();

        if (pbIsSplitscreenOn) {
            //camera2D 
            gv3CameraDisplacement2D = gv3DistanceBetweenPlayers.normalized * pfTriggerDistance;
            gv3CameraTarget1 = ptPlayer1.position + gv3CameraDisplacement2D;
            gv3CameraTarget2 = ptPlayer2.position - gv3CameraDisplacement2D;
            vMoveCamera(pscPrimaryCamera, gv3CameraTarget1);
            vMoveCamera(gscSecondaryCamera, gv3CameraTarget2);
            vPositionSplitScreenMask(gscSecondaryCamera, ptPlayer2.position, (ptPlayer2.position + gv3CameraDisplacement2D));
            if (gscSeparatorRenderer) {
                gscSeparatorRenderer.enabled = gbIsSeparatorUsable && gbShowSeparator;
            }
        } else {
            // The main player plus the half-distance is the midpoint, so one camera frames both
            // players.
            vMoveCamera(pscPrimaryCamera, ptMainPlayer.position + gv3DistanceBetweenPlayers);
        }
    }

    void vSetCentralPosition() {
        gv3CentralPosition = Vector3.zero;
        if (ptPlayer1) {
            gv3CentralPosition += ptPlayer1.position;
        }
        if (ptPlayer2) {
            gv3CentralPosition += ptPlayer2.position;
        }

        if (piNumPlayers > 0) {
            gv3CentralPosition /= piNumPlayers;
        }
    }

    public void vSetup() {
        vInitialize();
        if (!pbIsInitialized) {
            Debug.LogError("scpSplitScreen: There were problems initializing. This class will not run.");
        }
    }

    public void vSetTarget(int i_Lane, Transform t_Target) {
        if (i_Lane == 0) {
            ptPlayer1 = t_Target;
        } else {
            ptPlayer2 = t_Target;
        }

        // Lane 0 sets player 1 and every other lane sets player 2. Setup repeats only once two
        // distinct targets are set.
        if (ptPlayer1 != null && ptPlayer2 != null && ptPlayer1 != ptPlayer2) {
            if (!pbIsInitialized) {
                vSetup();
            }
        }
    }

    void vInitialize() {
        pbIsInitialized = false;
        gqCameraQuaternion = Quaternion.Euler (pv3CameraRotationDesired);
        gv3MaskScale = Vector3.one;

        if (!pscPrimaryCamera) {
            Debug.LogError("scpSplitScreen: Primary Camera is not assigned.");
            return;
        }

        // The mask sits 0.1 past the near clip plane so the camera does not clip it away.
        gfMaskOffset = pscPrimaryCamera.nearClipPlane + 0.1f;

        AudioListener primaryAudioListener = pscPrimaryCamera.GetComponent<AudioListener>();
        if (primaryAudioListener) {
            Debug.Log("scpSplitScreen: Primary Camera has an AudioListener. It will be removed.");
            // Removed at once, so the secondary camera copied from it below gets no listener.
            DestroyImmediate(primaryAudioListener);
        }

        AudioListener[] audioListeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
        // A listener owned by this component is created only when no other is left. Any other
        // listener stops setup with pbIsInitialized still false.
        if (audioListeners.Length == 0 || ((audioListeners.Length == 1) && (audioListeners[0] == primaryAudioListener))) {
            if (audioListeners.Length == 0) {
                Debug.Log("scpSplitScreen: Could not find an AudioListener. One will be created.");
            } else {
                Debug.Log("scpSplitScreen: Creating a replacement AudioListener.");
            }
            GameObject go = new GameObject();
            go.transform.parent = transform;
            go.name = "Audio Listener (scpSplitScreen)";
            gscAudioListener = go.AddComponent<AudioListener>();
        }
        else {
            Debug.Log("scpSplitScreen: There are unexpected AudioListeners in the scene. Please remove all but one.");
            return;
        }

        //find and apply split screen mask.
        gbIsSeparatorUsable = false;
        // The first MeshRenderer on this object or its children is taken as the mask, and its
        // layer is later hidden from the primary camera.
        gscSplitScreenMask = GetComponentInChildren<MeshRenderer>();
        if (!gscSplitScreenMask) {
            Debug.Log("scpSplitScreen: No MeshRenderer mask found in Magic Splitscreen's children.");
            return;
        }
        giMaskLayer = gscSplitScreenMask.gameObject.layer;
        gtMaskTransform = gscSplitScreenMask.transform;

        MeshRenderer[] ascMeshRenderers;
        // Inactive children are searched too, and the first renderer other than the mask becomes
        // the separator stripe.
        ascMeshRenderers = gscSplitScreenMask.GetComponentsInChildren(typeof(MeshRenderer), true) as MeshRenderer[];
        foreach (MeshRenderer scMeshRenderer in ascMeshRenderers) {
            if (scMeshRenderer != gscSplitScreenMask) {
                gscSeparatorRenderer = scMeshRenderer;
                break;
            }
        }

        if (!gscSeparatorRenderer) {
            Debug.LogWarning("Magic Splitscreen: The separator stripe is missing from the splitscreen mask.");
        } else {
            gmSeparatorMaterial = gscSeparatorRenderer.material;
            if (!gmSeparatorMaterial) {
                Debug.LogWarning("Magic Splitscreen: The separator stripe does not have a material.");
            } else {
                gbIsSeparatorUsable = true;
            }
        }

        // This is set before the cameras are made. A missing separator only disables the stripe,
        // not the split.
        pbIsInitialized = true;
        vInitializeCameras();
    }
    void vInitializeCameras() {
        // the secondary camera will be a copy of the original camera
        gscSecondaryCamera = Instantiate<Camera>(pscPrimaryCamera);
        gscSecondaryCamera.transform.parent = transform;
        
        // Clearing only depth lets the copy draw over what was already rendered instead of wiping
        // it.
        gscSecondaryCamera.clearFlags = CameraClearFlags.Depth;

        pscPrimaryCamera.transform.localRotation = gqCameraQuaternion;
        
        // position the cameras on their respective targets
        if (ptMainPlayer != null) {
            vMoveCamera(pscPrimaryCamera, ptMainPlayer.position);
        }

        // Setup ends in single-camera mode, with the copy and the mask hidden.
        vStopSplitscreenCamera();
    }

    void vMoveCamera(Camera camera, Vector3 v3_TargetPos) {
        camera.transform.localRotation = gqCameraQuaternion;
        // The camera stands pfCameraDistance back along its own forward axis, which puts the
        // target at the centre of view: forward (0,0,1), distance 30 and target (5,0,0) give
        // (5,0,-30).
        camera.transform.position = v3_TargetPos - camera.transform.forward * pfCameraDistance;
    }

    void vPositionSplitScreenMask(Camera sc_Camera, Vector3 v3_PlayerPos, Vector3 v3_TargetPos) {
        // position view plane object according to camera properties
        if (sc_Camera.orthographic) {
            if (sc_Camera.aspect >= 1.0f) {
                // The mask's width and height follow the larger extent of the view, so they are
                // multiplied by aspect when the view is wider than it is tall.
                gv3MaskScale.y = gv3MaskScale.x = sc_Camera.orthographicSize * 2.83f * sc_Camera.aspect;
            } else {
                gv3MaskScale.y = gv3MaskScale.x = sc_Camera.orthographicSize * 2.83f;
            }
        } else {
            if (sc_Camera.aspect >= 1.0f) {
                // Tan of half the field of view, times the mask's distance, is half the view
                // height at the mask. A tall view divides by aspect instead, which again scales by
                // the longer side.
                gv3MaskScale.y = gv3MaskScale.x = 2.83f * gfMaskOffset * Mathf.Tan(sc_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * sc_Camera.aspect;
            } else {
                gv3MaskScale.y = gv3MaskScale.x = 2.83f * gfMaskOffset * Mathf.Tan(sc_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad) / sc_Camera.aspect;
            }
        }

        //scale mask
        gtMaskTransform.localScale = gv3MaskScale;
        // This screen-space vector points from the target back to player 2, that is, toward player
        // 1.
        gv2ScreenDisplacement2D = sc_Camera.WorldToScreenPoint(v3_PlayerPos) - sc_Camera.WorldToScreenPoint(v3_TargetPos);

        // calculates direction of view plane rotation
        gtMaskTransform.rotation = sc_Camera.transform.rotation;
        // Spinning about the view axis by that vector's angle turns the mask's right axis along
        // it. The position step then shifts the mask half its world width in that direction.
        gtMaskTransform.Rotate(gtMaskTransform.forward, Mathf.Atan2(gv2ScreenDisplacement2D.y, gv2ScreenDisplacement2D.x) * Mathf.Rad2Deg, Space.World);

        // finally opositions the plane
        gtMaskTransform.position = sc_Camera.transform.position + sc_Camera.transform.forward * gfMaskOffset + gtMaskTransform.right * gscSplitScreenMask.transform.lossyScale.x * .5f;
    }

    void vPerformSplitscreenCheck() {
        // Squared lengths are compared to avoid a square root. The same threshold serves both
        // ways, and a distance exactly at it changes nothing.
        if (!pbIsSplitscreenOn && gv3DistanceBetweenPlayers.sqrMagnitude > pfTriggerDistance * pfTriggerDistance) {
            vStartSplitscreenCamera();
        }

        if (pbIsSplitscreenOn && (gv3DistanceBetweenPlayers.sqrMagnitude < pfTriggerDistance * pfTriggerDistance)) {
            vStopSplitscreenCamera();
        }
    }

    void vStartSplitscreenCamera() {
        gscSecondaryCamera.gameObject.SetActive(true);
        gtMaskTransform.gameObject.SetActive(true);

        // cameras now begin at the same place (so as to avoid transition)
        gscSecondaryCamera.transform.position = pscPrimaryCamera.transform.position;
        gscSecondaryCamera.transform.rotation = gqCameraQuaternion;

        // Clears the mask layer's bit so the primary camera stops drawing the mask.
        pscPrimaryCamera.cullingMask &= ~(1 << giMaskLayer);
        pbIsSplitscreenOn = true;
    }
    void vStopSplitscreenCamera() {
        pbIsSplitscreenOn = false;
        gscSecondaryCamera.gameObject.SetActive(false);
        gtMaskTransform.gameObject.SetActive(false);
        if (gscSeparatorRenderer) {
            gscSeparatorRenderer.enabled = false;
        }
    }

    //***************************************************************************
}
