/*
 * Selects and runs one street event out of gascStreetEvs, sets the speed limit for it and exposes
 * its coins, light mode and status through giSEvsId. It also runs an endless day and night colour
 * cycle and adds this transform to the off-screen indicator on Start. vStartStreetEv must run
 * before the properties are read with a useful giSEvsId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class scpCicleDN : MonoBehaviour {
	const string 	SZ_CrDayNigth = "CrDayNigth";

	[SerializeField]
	Transform[] 	gatScenary		= null;
	[SerializeField]
	scpOnActivated[]gascStreetEvs	= null;
	[SerializeField]
	int 			giSEvsId		= 0;
	[SerializeField]
	int[]			gaiSLimitsIds	= null;
	[SerializeField]
	Camera 			gscCam 			= null;

	[Header("Ligths")]
	[SerializeField]
	Light			glSun			= null;
	[SerializeField]
	Transform 		gtCarLigths 	= null;
	[SerializeField]
	Transform[]		gatStreetLigths = null;

	[Header("Tachometer")]
	[SerializeField]
	scpTachometer 	gscTacho		= null;
	
	[Header("Screen Indicator")]
	[SerializeField]
	Greyman.OffScreenIndicator  gscOffScreenArrow = null;
	[SerializeField]
	int giIndicator 	= 0;

	public int piCoins{
		get {
			return gascStreetEvs[giSEvsId].piCoins;
		}
	}
	public kVars.E_ModeTL peTLMode{
		get {
			return gascStreetEvs[giSEvsId].peTLMode;
		}
	}
	public kVars.E_StEvsStatus peStatus{
		get {
			return gascStreetEvs[giSEvsId].peStatus;
		}
	}
	/// <summary>
	/// Open in the middle phase and once the event has ended.
	/// </summary>
	public bool pbIsOpen{
		get {
			return gascStreetEvs[giSEvsId].peStatus == kVars.E_StEvsStatus.eMed ||
				   gascStreetEvs[giSEvsId].peStatus == kVars.E_StEvsStatus.eEnded;
		}
	}

	// Use this for initialization
	void Start () {
		Singleton<scpSetStEvIcon>.Instance.vSetIcon (kVars.E_StEvType.eNone);
		vOSASetTarget (transform);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// i_Id 0 picks event 0, -1 picks a random event other than 0, and any other value is clamped
	/// to 1..Length-1. For example, 7 with 5 events selects 4.
	/// </summary>
	public void vStartStreetEv(int i_Id, float f_Pk_m){
		for(int i=0; i < gatScenary.Length; i++){
			gatScenary[i].gameObject.SetActive (true);
		}
		
		switch(i_Id){
		case 0: 
			giSEvsId = 0;
			break;
		case -1:
			// The int Random.Range excludes the upper bound, so this yields 1 to Length-1 and
			// never 0.
			giSEvsId = Random.Range (1, gascStreetEvs.Length);
			break;
		default:
			giSEvsId = Mathf.Clamp (i_Id, 1, gascStreetEvs.Length - 1);
			break;
		}
		
		// Resets to the default limit first, then lowers it to 25 only if the chosen index is
		// listed in gaiSLimitsIds.
		kVars.piSpeedLimit_Kmh = kVars.I_SpLIMIT_Kmh;
		for(int i=0; i < gaiSLimitsIds.Length; i++){
			if (gaiSLimitsIds [i] == giSEvsId) {
				kVars.piSpeedLimit_Kmh = 25;
				break;
			}
		}
		
		// Leaves only the chosen event active and gives only that one the position for its setup
		// and the tachometer.
		for(int i=0; i < gascStreetEvs.Length; i++){
			if (i == giSEvsId) {
				kVars.vSetActive (gascStreetEvs[i].transform, true);
				gascStreetEvs[i].vSetup (f_Pk_m);
				gscTacho.vSetStEv (f_Pk_m);
			} else {
				kVars.vSetActive (gascStreetEvs[i].transform, false);
			}
		}
	}

	public scpOnActivated scGetStEvent(){
		return gascStreetEvs[giSEvsId];
	}
	
	public bool bIsProhibited(){
		return gascStreetEvs[giSEvsId].bIsProhibited();
	}

	/*****
   	/* Lights
   	/*/
	public void vSetCicleDN(float f_Val_s){
		MovementEffects.Timing.RunCoroutine (ieSetCicleDN (f_Val_s), 
			gameObject.GetInstanceID(), SZ_CrDayNigth);
	}

	IEnumerator<float> ieSetCicleDN(float f_Val_s){
		Color cIni 		= gscCam.backgroundColor;
		Color cEnd 		= Color.black;

		float fIntensytyIni = glSun.intensity;
		float fIntensityEnd = 0.0f;

		// Lerp step per one-second tick: with f_Val_s 10 it is 0.1, so each half of the cycle
		// lasts about 10 seconds.
		float fDelta	= f_Val_s > 0.0f ? 1.0f/f_Val_s : float.MaxValue;
		int	  iInts;
		float fValC;
		// Never exits on its own; it alternates fading to black and back.
		while (true) {
			iInts = 0;
			fValC = 0.0f;
			// If f_Val_s is zero or less, both inner loops are skipped and the coroutine only
			// yields every frame.
			while (iInts < f_Val_s) {
				Color cLerpC = Color.Lerp (cIni, cEnd, iInts*fDelta);
				gscCam.backgroundColor = cLerpC;
				glSun.color 		   = cLerpC;
	
				float fLerpI = Mathf.Lerp (fIntensytyIni, fIntensityEnd, iInts*fDelta);
				glSun.intensity = fLerpI;

				// Lights turn on below 0.8 intensity. From a sun at 1.0 with 10 steps, step 2
				// gives 0.8, still off, and step 3 gives 0.7, which turns them on.
				kVars.vSetActive (gtCarLigths, fLerpI < 0.8f);
				vStreetLigths (fLerpI < 0.8f);

				yield return MovementEffects.Timing.WaitForSeconds(1.0f);
				iInts++;
				fValC = iInts*fDelta;
			}
			iInts = 0;
			fValC = 0.0f;
			while (iInts < f_Val_s) {
				Color cLerpC = Color.Lerp (cEnd, cIni, iInts*fDelta);
				gscCam.backgroundColor = cLerpC;
				glSun.color 		   = cLerpC;
	
				float fLerpI = Mathf.Lerp (fIntensityEnd, fIntensytyIni, iInts*fDelta);
				glSun.intensity = fLerpI;

				kVars.vSetActive (gtCarLigths, fLerpI < 0.8f);
				vStreetLigths (fLerpI < 0.8f);

				yield return MovementEffects.Timing.WaitForSeconds(1.0f);
				iInts++;
				fValC = iInts*fDelta;
			}
			yield return 0f;
		}
	}

	void vStreetLigths(bool b_Mode){
		foreach (Transform t in gatStreetLigths) {
			kVars.vSetActive (t, b_Mode);
		}
	}

	/*****
   	/* OFF SCREEN INDICATOR
   	/*/
	void vOSASetTarget(Transform t_Target) {
		// Skips null or destroyed targets.
		if (t_Target) {
			gscOffScreenArrow.AddIndicator (t_Target, giIndicator);
		}
	}
	void vOSARemoveTarget(Transform t_Target) {
		if(t_Target){
			gscOffScreenArrow.RemoveIndicator (t_Target);
		}
	}
}
