/*
 * A data-only component that holds per-car public values. It has no methods, so other scripts read
 * and write these fields directly.
 */
using UnityEngine;

public class kCarValues : MonoBehaviour {
    public int piLane;
    public int piSerial;

    public int piWPCurr = 1;
    public int piWPCurrId;
    public float pfSpRecomended_ms = -1f;
    public float pfSpWanted_ms = -1f;

    /// <summary>
    /// The Header attribute only labels the route field in the Unity Inspector and does not change
    /// behaviour.
    /// </summary>
    [Header("Route")] 
    public scpWPRoute pscRoute; 

    public float pfPkmTot; 
    public float pfPkmPar; 
    public Vector3 pv3LookingTo; 

    public kVars.E_ModeTL peTL = kVars.E_ModeTL.eNone;

	public E_MotionType peMotionCopyingType = E_MotionType.eDamped;
    public float pfSprElasticity = 4f;
    public float pfDeltaSpeed_ms; 
    public float pfFuelCons_l;
    public float pfCons_L100Km;
}
