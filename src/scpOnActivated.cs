/*
 * Drives one street event through three timed phases taken from gxObjs.v3MovTm_s: first crossing,
 * middle pass, last crossing, then ended. Update adds race time, eGetStatus maps that time to a
 * phase while filling the matching health bar and the player's recommended speed, and a phase
 * change runs the matching vSetPos handler. The handler sets the traffic lights, the barrier and
 * the moving object. vSetup prepares a new run and expects exactly three health bars and two limit
 * points.
 */
using UnityEngine;

/// <summary>
/// Street Event
/// Street objects control
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class scpOnActivated : MonoBehaviour {
	/// <summary>
	/// Full scale of a health bar; remaining phase fraction times this gives its hp.
	/// </summary>
	const int 	 I_BH_MAX	= 100;
	
	public kVars.E_StEvType	geEsEvType = kVars.E_StEvType.eNone;
	[SerializeField]
	kVars.E_StEvsStatus	geStatus;
	[SerializeField]
	float 		   gfMyPk_m = 0.0f;
	
	[SerializeField]
	scpWPCarJoystickCtrl gscPlayer 	= null;
	[SerializeField]
	AudioClip	gxClip 		= null;
	AudioSource gscSound	= null;
	[SerializeField]
	scpTFController 	gscTLCntrl = null;
	[SerializeField]
	scpBController		gscBrCntrl = null;
	[SerializeField]
	kVars.X_StObjs		gxObjs;
	
	[Header("healt Bars")]
	[SerializeField]
	HealthBarBottle[] 	gascHBars	= null;
	[SerializeField]
	Transform[]			gatLimits	= null;
	[SerializeField]
	float gfLong 	   = 0.0f;
	[SerializeField]
	float gfSpObj      = 0.0f;
	[SerializeField]
	float gfDstCurr    = 0.0f;
	[SerializeField]
	float gfTimeCurr_s = 0.0f;
	Vector3	gv3PosIni = Vector3.zero;
	Vector3	gv3PosFin = Vector3.zero;
	[SerializeField]
	Transform	gtObjMove = null;
	[SerializeField]
	Transform	gtHTls = null;
	[SerializeField]
	Transform	gtHBarriers = null;
	[SerializeField]
	Transform	gtHObras    = null;
	[SerializeField]
	Transform[]			gatStreetLigths = null;
	[SerializeField]
	bool 		gbRun 	   = false;

	public kVars.E_ModeTL peTLMode     = kVars.E_ModeTL.eNone;

	public int piCoins{
		get {
			return gxObjs.iCoins;
		}
	}
	public Vector3 pv3MovTimers{
		get {
			return gxObjs.v3MovTm_s;
		}
	}
	public kVars.E_StEvsStatus peStatus{
		get {
			return geStatus;
		}
	}
	
	void Awake() {
		gscSound = gameObject.GetComponent<AudioSource>();
		gscSound.clip = gxClip;
	}
	
	// Use this for initialization
	void Start () {
		vSetupUI();
	}
	
	// Update is called once per frame
	void Update () {
		// The event clock only advances while the race is on.
		if (kVars.peGameState != kVars.E_GameState.eRaceOn) {
			return;
		} 

		gfTimeCurr_s += Time.deltaTime;
		kVars.E_StEvsStatus e_Status = eGetStatus(gxObjs.v3MovTm_s, gfTimeCurr_s);
		// Phase handlers run once per change, not every frame.
		if(geStatus != e_Status){
			geStatus = e_Status;
			switch (geStatus) {
			case kVars.E_StEvsStatus.eFirst:
				vSetPosFirst();
				break;
			case kVars.E_StEvsStatus.eMed:
				vSetPosMed();
				break;
			case kVars.E_StEvsStatus.eLast:
				vSetPosLast();
				break;
			case kVars.E_StEvsStatus.eEnded:
				vHBShow (false);
				vSetPosEnded();
				break;
			}
		}
		
		// Moves the object until the travelled distance passes gfLong. The middle and ended phases
		// set gfDstCurr to MaxValue to stop it.
		if(gbRun && gtObjMove != null && gfDstCurr <= gfLong){
			float fSp = gfSpObj*Time.deltaTime;
			gfDstCurr += fSp;
			gtObjMove.position = Vector3.MoveTowards (gtObjMove.position, gv3PosFin, fSp);
		}
	}

	void OnEnable() {
		vHBReset ();
	}

	void OnDisable(){
		vHBReset ();
		vHBShow (false);
		gscSound.Stop ();
	}

	void vSetupUI(){
		// All other bar code indexes 0..2 directly.
		if(gascHBars.Length != 3){
			Debug.Log (name + " ERROR: " + gascHBars.Length);
			return;
		}

		vHBShow (false);
	}

	public void vSetup(float f_Pk_m){
		vHBReset ();
		gfMyPk_m = f_Pk_m;

		kVars.vSetActive (gtHTls, gxObjs.bTLs);
		peTLMode = gxObjs.bTLs ? kVars.E_ModeTL.eGreen : kVars.E_ModeTL.eNone;
		kVars.vSetActive (gtHBarriers, gxObjs.bBarriers);
		kVars.vSetActive (gtHObras, gxObjs.bObras);
		vStreetLigths (gxObjs.bStLigths);

		gfTimeCurr_s  = 0.0f;

		// Starting from eEnded makes the first raced frame register a change and run vSetPosFirst
		// when the first phase time is above zero.
		geStatus      = kVars.E_StEvsStatus.eEnded;

		// The limit in m/s: 50 km/h becomes 13.9 m/s.
		gscPlayer.pscSFFr.pfSpRecomended_ms = kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;

		Singleton<scpSetStEvIcon>.Instance.vSetIcon(geEsEvType);

		gbRun    = true;
	}

	/*
	 *  Movimiento de peatones
	 */
	void vSetPosFirst() {
		vHBReset ();

		if (gtObjMove != null) {
			// Keeps the object's own height, so it walks level between the two limit points.
			gv3PosIni = new Vector3 (gatLimits [0].position.x, gtObjMove.position.y, gatLimits [0].position.z);
			gv3PosFin = new Vector3 (gatLimits [1].position.x, gtObjMove.position.y, gatLimits [1].position.z);	
			gtObjMove.position = gv3PosIni;
			gtObjMove.LookAt (gv3PosFin);

			gfLong = Vector3.Distance (gv3PosIni, gv3PosFin);
			gfDstCurr  = 0.0f;
			float f_TMov = gxObjs.v3MovTm_s.x;
			// Speed that covers the path in the phase time, for example 12 m over 4 s gives 3 m/s,
			// or zero when either is zero.
			gfSpObj = (f_TMov > 0.0f && gfLong > 0.0f) ? gfLong / f_TMov : 0.0f;

			kVars.vSetActive (gtObjMove, true);
			vHBShow (true);
		}

		// Replaces the value eGetStatus set this frame; from the next frame eGetStatus recomputes
		// it.
		vSpMedia (gxObjs.v3MovTm_s.x-1.0f);

		gscSound.Play ();
		
		gscTLCntrl.vSetModeTL (kVars.E_ModeTL.eRed);
		// The controller is set red regardless, but the mode reported to others is red only if the
		// event has lights.
		peTLMode = gxObjs.bTLs ? kVars.E_ModeTL.eRed : kVars.E_ModeTL.eNone;

		gscBrCntrl.vSetStatus(false);
		vReCalculate (0, true);
		vReCalculate (1, false);
		vReCalculate (2, false);
	}

	/// <summary>
	/// Recommended speed to reach this event in f_EvTime_s: 30 m away with 3 s gives 10 m/s.
	/// Otherwise it falls back to the limit.
	/// </summary>
	void vSpMedia(float f_EvTime_s){
		float fDstObj = Vector3.Distance (transform.position, gscPlayer.pscSFFr.transform.position);
		gscPlayer.pscSFFr.pfSpRecomended_ms = f_EvTime_s > 0.0f ? fDstObj / f_EvTime_s : 
			kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
	}

	void vSetSpRecomended(float f_EvTime_s){
		float fDstObj = Vector3.Distance (transform.position, gscPlayer.pscSFFr.transform.position);
		gscPlayer.pscSFFr.pfSpRecomended_ms = f_EvTime_s > 0.0f ? fDstObj / f_EvTime_s : 
			kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
	}

	void vSetPosMed() {
		gfDstCurr  = float.MaxValue;

		gscSound.Stop ();

		gscTLCntrl.vSetModeTL (kVars.E_ModeTL.eGreen);
		peTLMode = gxObjs.bTLs ? kVars.E_ModeTL.eGreen : kVars.E_ModeTL.eNone;

		gscBrCntrl.vSetStatus(true);
		kVars.vSetActive (gtObjMove, false);
		kVars.vSetActive (gtHObras, false);
		vShowCritical (1, true);
		vReCalculate (0, false);
		vReCalculate (1, true);
		vReCalculate (2, false);
	}
	
	void vSetPosLast() {
		if (gtObjMove != null) {
			// Reverse direction from limit 1 to limit 0, timed by the third phase.
			gv3PosIni = new Vector3 (gatLimits [1].position.x, gtObjMove.position.y, gatLimits [1].position.z);
			gv3PosFin = new Vector3 (gatLimits [0].position.x, gtObjMove.position.y, gatLimits [0].position.z);	
			gtObjMove.position = gv3PosIni;
			gtObjMove.LookAt (gv3PosFin);

			gfLong = Vector3.Distance (gv3PosIni, gv3PosFin);
			gfDstCurr  = 0.0f;
			float f_TMov = gxObjs.v3MovTm_s.z;
			gfSpObj = (f_TMov > 0.0f && gfLong > 0.0f) ? gfLong / f_TMov : 0.0f;

			kVars.vSetActive (gtObjMove, true);
		}
		gscSound.Play ();
		
		gscTLCntrl.vSetModeTL (kVars.E_ModeTL.eRed);
		peTLMode = gxObjs.bTLs ? kVars.E_ModeTL.eRed : kVars.E_ModeTL.eNone;
		gscBrCntrl.vSetStatus(false);
		kVars.vSetActive (gtHObras, gxObjs.bObras);
		vShowCritical (1, false);
		vReCalculate (0, false);
		vReCalculate (1, false);
		vReCalculate (2, true);
	}

	void vSetPosEnded() {
		vHBReset ();

		gfDstCurr  = float.MaxValue;
		
		gscSound.Stop ();
		
		gscTLCntrl.vSetModeTL (kVars.E_ModeTL.eGreen);
		peTLMode = gxObjs.bTLs ? kVars.E_ModeTL.eGreen : kVars.E_ModeTL.eNone;
		
		gscBrCntrl.vSetStatus(true);
		kVars.vSetActive (gtObjMove, false);
	}

	/// <summary>
	/// Phases are cumulative. With zones (4, 3, 4) and time 5, the result is eMed, and bar 1 gets
	/// hp (1 - (5-4)/3) * 100, about 67. Time 11 or more gives eEnded. Sets bars and the
	/// recommended speed as side effects.
	/// </summary>
	kVars.E_StEvsStatus eGetStatus(Vector3 v3_Zones, float f_Time_s){
		float fPend = 0.0f;
		kVars.E_StEvsStatus e_Status = kVars.E_StEvsStatus.eLast;

		if (f_Time_s < v3_Zones.x) {
			fPend = v3_Zones.x > 0.0f ? f_Time_s / v3_Zones.x : 1.0f;
			gascHBars [0].currentHp = (1.0f - fPend)*I_BH_MAX;
			e_Status  = kVars.E_StEvsStatus.eFirst;
			// During the first phase, suggests the speed that arrives when the crossing ends.
			vSetSpRecomended (v3_Zones.x - f_Time_s);
		} else if(f_Time_s < v3_Zones.x + v3_Zones.y){
			fPend = v3_Zones.y > 0.0f ? (f_Time_s - v3_Zones.x) / v3_Zones.y : 1.0f;
			gascHBars [1].currentHp = (1.0f - fPend)*I_BH_MAX;
			e_Status  = kVars.E_StEvsStatus.eMed;
			gscPlayer.pscSFFr.pfSpRecomended_ms = kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
		} else if(f_Time_s < v3_Zones.x + v3_Zones.y + v3_Zones.z){
			fPend = v3_Zones.z > 0.0f ? (f_Time_s - v3_Zones.x - v3_Zones.y) / v3_Zones.z : 1.0f;
			gascHBars [2].currentHp = (1.0f - fPend)*I_BH_MAX;
			e_Status  = kVars.E_StEvsStatus.eLast;
			gscPlayer.pscSFFr.pfSpRecomended_ms = kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
		} else {
			e_Status = kVars.E_StEvsStatus.eEnded;
			gscPlayer.pscSFFr.pfSpRecomended_ms = kVars.piSpeedLimit_Kmh * kVars.F_Kmh2ms;
		}
		return e_Status;
	}

	public bool bIsProhibited(){
		return gxObjs.bIsProhibited;
	}

	// Control de barras de vida
	void vHBShow(bool b_Show){
		// Exceptions from missing bars are only logged, so enable and disable still finish.
		try {
			for (int i = 0; i < 3; i++) {
				kVars.vSetActive (gascHBars [i].transform, b_Show);
			}
		} catch (System.Exception ex) {
			Debug.Log (name + ": " + ex.ToString ());
		}
	}

	void vHBSet(float f_Val){
		for(int i=0; i<3; i++){
			gascHBars[i].currentHp = f_Val;
		}
	}

	void vHBReset(){
		for(int i=0; i<3; i++){
			vHBReset (i);
		}
	}

	/// <summary>
	/// Redraws the bar full.
	/// </summary>
	void vHBReset(int i_Id){
		gascHBars[i_Id].vRedraw(gascHBars[i_Id].maxHp);
	}

	// Ligths Control
	void vStreetLigths(bool b_Mode){
		foreach (Transform t in gatStreetLigths) {
			kVars.vSetActive (t, b_Mode);
		}
	}

	void vShowCritical(int i_Id, bool b_Val){
		gascHBars[i_Id].vShowCritical (b_Val);
	}

	void vReCalculate(int i_Id, bool b_Val){
		gascHBars[i_Id].vReCalculate (b_Val);
	}
}
