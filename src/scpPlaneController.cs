/*
 * Moves a plane back and forth along one world axis and removes it once it has scrolled far enough
 * off the left of the screen. Start launches ieMovePlane through Timing only when pbIsMove is set.
 * The coroutine is tagged with the object's instance ID and SZ_CrtPlCntlr, so Update can kill
 * exactly that coroutine before Destroy. Each leg covers twice piMovingAmplitude in
 * pfPlaneMovingSpeed seconds, then the direction flag flips, until pbStopMoving is set.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;


[RequireComponent(typeof(Renderer))]
public class scpPlaneController : MonoBehaviour {

    //Constants Strings
    private const string SZ_CrtPlCntlr = "CrtPlCntlr";

    //public variables
    public bool pbIsTheLastPlane;
    public bool pbIsMove;
    public bool pbIsTheTopXAxis;
    public bool pbIsTheTopZAxis;
    public bool pbMovingByXAxis;
    public bool pbIsVisible;
    public bool pbStopMoving;
    public float pfPlaneMovingSpeed;
    public int piMovingAmplitude;

    [SerializeField]
    private float gfCftMinX = 20;
    private bool gbIsDestroying;

    //Components
    private Renderer gscRndr;
    private Transform gtMe;

    void Start() {
        gtMe = transform;
        gscRndr = gtMe.GetComponent<Renderer>();

        if (pbIsMove)
            Timing.RunCoroutine(ieMovePlane(), gameObject.GetInstanceID(), SZ_CrtPlCntlr);

    }
	
	void Update() {

        // Screen x is in pixels, so the threshold follows the camera zoom: gfCftMinX 20 and
        // orthographicSize 5 give -100. gbIsDestroying blocks a second kill and Destroy before the
        // object is gone.
        if (Camera.main.WorldToScreenPoint(gtMe.position).x < -(gfCftMinX * Camera.main.orthographicSize) && !gbIsDestroying)
        {
            gbIsDestroying = true;
            Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtPlCntlr);
            Destroy(gameObject);
        }
	}

    void OnBecameVisible() {
        pbIsVisible = true;
    }

    IEnumerator<float> ieMovePlane() {

        Vector3 v3StartPos = gtMe.position;

        if (pbMovingByXAxis)
        {
            while (!pbStopMoving)
            {
                v3StartPos = gtMe.position;

                Vector3 v3EndPos;

                // Each leg starts from the current position, so with piMovingAmplitude 3 the plane
                // moves 6 units toward -X when pbIsTheTopXAxis is set, else toward +X.
                if (pbIsTheTopXAxis) v3EndPos = gtMe.position + new Vector3(-(piMovingAmplitude * 2), 0, 0);
                else v3EndPos = gtMe.position + new Vector3((piMovingAmplitude * 2), 0, 0);

                float fT = 0.0f;

                while (fT < pfPlaneMovingSpeed && !pbStopMoving)
                {
                  fT += Time.deltaTime;

                  // pfPlaneMovingSpeed is the leg's duration in seconds; on the last frame the
                  // fraction can pass 1, which Lerp clamps to the end point.
                  float fFraction = fT / pfPlaneMovingSpeed;

                  gtMe.position = Vector3.Lerp(v3StartPos, v3EndPos, fFraction);

                  yield return 0.0f;
                }

                pbIsTheTopXAxis = !pbIsTheTopXAxis;
                // A zero speed makes no pass: wait a frame so the loop does not spin.
                if (fT == 0.0f) yield return 0.0f;
            }
        }
        else
        {
            while (!pbStopMoving)
            {
                v3StartPos = gtMe.position;

                Vector3 v3EndPos;

                if (pbIsTheTopZAxis) v3EndPos = gtMe.position + new Vector3(0, 0, -(piMovingAmplitude * 2));
                else v3EndPos = gtMe.position + new Vector3(0, 0, (piMovingAmplitude * 2));

                float fT = 0.0f;

                while (fT < pfPlaneMovingSpeed && !pbStopMoving)
                {
                    fT += Time.deltaTime;

                    float fFraction = fT / pfPlaneMovingSpeed;

                    gtMe.position = Vector3.Lerp(v3StartPos, v3EndPos, fFraction);

                    yield return 0.0f;
                }

                pbIsTheTopZAxis = !pbIsTheTopZAxis;
                if (fT == 0.0f) yield return 0.0f;
            }
        }
    }
}
