using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using calraNix;


/// <summary>
/// Moves the player along pv3Dir once the race starts and sets up the chosen car's model.
/// </summary>
public class scpPlayerController : MonoBehaviour {

    //Constants variables
    private const string SZ_CrtPlayerMove = "CrtPlayerMove";
    private const string SZ_CrtPlayerRotate = "CrtPlayerRotate";
    private const string SZ_CrtPlayerFall = "CrtPlayerFall";

    //Public variables
    [HideInInspector]
    public bool pbIsRunning;
    [HideInInspector]
    public Vector3 pv3Dir;

    //Serialized variables
    [Header("Object Preferences")]
    public GameObject poPlayerChild;
    public ParticleSystem pscParticle;
    [SerializeField]
    private bool gbNoDie;

    [Header("Gameplay Config")]
    public float pfMovingSpeed = 13;
    public float pfRotatingSpeed = 250;

    //Components
    private Transform gtMe;

    //Local variables
    private Vector3 gv3RaycastPoint;            //Point where the ray cast is thrown
    private bool gbIsRotateLeft;                //Is rotating to left?
    private bool gbIsRotateForward;             //Is rotating to forward?
    private float gfFixDistance;                //Player distance to the platform
    private float gfPlayerScaleZ;               //Scale of the player in the local Z
    private float gfPlaneScaleZ;                //Scale of the Plane in the local Z
    private float gfPlaneScaleX;                //Scale of the Plane in the local X

    #region Events

    //Events
    public static event System.Action pevPlayerDie = delegate { }; //We added an empty delegate here to prevent null reference exceptions.

    #endregion

    void Start() {
        gtMe = transform;
        vSetup();
        Timing.RunCoroutine(ieMovePlayer(), gameObject.GetInstanceID(), SZ_CrtPlayerMove); //At start, call the move player coroutine
    }
	
	void Update() {
        if (kVars.peGameState != kVars.E_GameState.eGameOver)
        {
            // Only an exact zero rotation counts as facing Z; any other angle casts from the
            // X-facing point.
            if (gtMe.rotation == Quaternion.Euler(0, 0, 0))//coche orienado en Z
            {
                // Casts from just behind the car, 0.3 past half its length.
                gv3RaycastPoint = new Vector3(0, 1, -gfPlayerScaleZ / 2 - 0.3f);
            }
            else//coche orientado en X
            {
                gv3RaycastPoint = new Vector3(gfPlayerScaleZ / 2 + 0.3f, 1, 0);
            }

            Debug.DrawLine(gtMe.position + gv3RaycastPoint, gtMe.position + gv3RaycastPoint + (Vector3.down * 5), Color.green);

            Ray Ray = new Ray(gtMe.position + gv3RaycastPoint, Vector3.down);
            RaycastHit Hit;

            // The hit result is never read.
            Physics.Raycast(Ray, out Hit, 5);
        }
	}

    #region Private functions

    /// <summary>
    /// Asigna el modelo del personaje seleccionado y calcula las medidas del jugador
    /// </summary>
    private void vSetup()
    {
        //cambio el modelo por las viruelas del personaje seleccionado
        GameObject GoModelo = Singleton<scpCharacterManager>.Instance.paoCharacters[Singleton<scpCharacterManager>.Instance.piCurrentCharacterIndex];
        // Uses the shared mesh and material of the chosen model.
        Mesh Modelo = GoModelo.GetComponent<MeshFilter>().sharedMesh;
        Material Skin = GoModelo.GetComponent<Renderer>().sharedMaterial;

        poPlayerChild.GetComponent<MeshFilter>().mesh = Modelo;
        poPlayerChild.GetComponent<MeshRenderer>().material = Skin;



        // The plane scales are never assigned, so this is zero.
        gfFixDistance = gfPlaneScaleZ / 2 - gfPlaneScaleX + (gfPlaneScaleX / 2);
        // Read after the mesh swap so it measures the new model.
        gfPlayerScaleZ = poPlayerChild.GetComponent<Renderer>().bounds.size.z;
        pv3Dir = gtMe.forward;
    }

    /// <summary>
    /// Ie for move the player in the current direction
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> ieMovePlayer() {
        // Waits each frame for eRaceOn, then moves until eGameOver and ends for good.
        while (true)
        {
            if (kVars.peGameState == kVars.E_GameState.eRaceOn)
            {
                pbIsRunning = true;
                while (kVars.peGameState != kVars.E_GameState.eGameOver)
                {
                    
                    gtMe.position += pv3Dir * pfMovingSpeed * Time.deltaTime; //Move in the current direction

                    yield return 0.0f;
                }

                yield break;
            }
            yield return 0.0f;
        }
    }

    /// <summary>
    /// Ie for player fall
    /// </summary>
    /// <param name="f_Delay"></param>
    /// <returns></returns>
    IEnumerator<float> iePlayerFall(float f_Delay) {//posible sin uso
        pevPlayerDie();

        //Player die
        yield return Timing.WaitForSeconds(f_Delay);

        scpSoundManager.Instance.vPlaySound(scpSoundManager.Instance.pkGameOver, true, 1f);

        var scRb = poPlayerChild.GetComponent<Rigidbody>();
        scRb.isKinematic = false;
        // Turns off kinematic so the car falls under physics, starting at 13 units per second
        // downward.
        scRb.velocity = Vector3.down * 13;
    }

    /// <summary>
    /// Ie for rotate the player
    /// </summary>
    /// <param name="v3_Dir"></param>
    /// <param name="f_RotateAngle"></param>
    /// <returns></returns>
    IEnumerator<float> ieRotatePlayer(Vector3 v3_Dir, float f_RotateAngle) {
        float fCurrentAngle = 0;

        // The last frame can turn past the target; the snap below fixes the final angle.
        while (fCurrentAngle < Mathf.Abs(f_RotateAngle))
        {
            float fRotateAmount = pfRotatingSpeed * Time.deltaTime;
            fCurrentAngle += fRotateAmount;
            gtMe.Rotate(v3_Dir, fRotateAmount);
            yield return 0.0f;
        }

        // Snaps to one of two headings: 270 degrees about Y for down, otherwise zero.
        if (v3_Dir == Vector3.down)
        {
            gtMe.eulerAngles = new Vector3(0, 270, 0);
        }
        else
        {
            gtMe.eulerAngles = Vector3.zero;
        }
    }

    #endregion  
}
