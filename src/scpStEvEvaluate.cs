/*
 * Evaluates the player on entering the event's trigger. It fines and records incidents for speed
 * over the limit, a red light and crossing in the first or last phase. It then adds the event's
 * coins, counts the event, stores fuel use and saves records, and either ends the race or takes a
 * photo.
 */
using UnityEngine;


public class scpStEvEvaluate : MonoBehaviour {
	const float F_DstTrExit = 5.0f;

	[SerializeField]
	scpStreetEvs gscStEvs;
	[SerializeField]
	kCarValues gscPlayerVals = null;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider x_Collider){
		if (x_Collider.tag == kVars.SZ_tgBody) {
			// Only the player's body, identified by its parent's tag, is evaluated.
			if(x_Collider.transform.parent.tag == kVars.SZ_Player){
				bool bFinishRace = false;
				kVars.E_Multas eFineType = kVars.E_Multas.eNone;
				kCarValues sc_PCarVals = x_Collider.transform.parent.GetComponent<kCarValues> ();
				if (sc_PCarVals == null) {
					Debug.Log (name + " HORROR A>> " + x_Collider.name);
					return;
				}

				// In this event type no fines are checked and the race ends after the bookkeeping.
				if(gscStEvs.scGetStEvent().geEsEvType == kVars.E_StEvType.ePerHuida){
					bFinishRace = true;
				} else {
					// Copiando la interaccción
					if(sc_PCarVals.peMotionCopyingType == E_MotionType.eDamped){
						// Returns before any coins, counts or records are updated.
						return;
					}

					// Si está prohibido
					if(gscStEvs.peStatus == kVars.E_StEvsStatus.eEnded && gscStEvs.pv3MovTimers != Vector3.zero){
						// Multa
						kVars.vSetIncident (kVars.E_TrfIncident.eOutTime, true, gscStEvs.name);
					}
					
					// Allows 1 km/h over: with a limit of 50, only speeds above 51 are fined.
					float fSpKmh = gscPlayerVals.pfDeltaSpeed_ms*kVars.F_ms2Kmh;
					if(fSpKmh > kVars.piSpeedLimit_Kmh + 1){
						kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins -= (int)kVars.E_Multas.eSL;
						kVars.vSetIncident (kVars.E_TrfIncident.eAgent, true, "Player");
						eFineType = kVars.E_Multas.eSL;
					}
					if(gscStEvs.peTLMode == kVars.E_ModeTL.eRed){
						kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins -= (int)kVars.E_Multas.eTL;
						kVars.vSetIncident (kVars.E_TrfIncident.eAgent, true, "Player");
						// When several fines apply, the later check decides the photo type.
						eFineType = kVars.E_Multas.eTL;
					}

					if(gscStEvs.peStatus == kVars.E_StEvsStatus.eFirst || gscStEvs.peStatus == kVars.E_StEvsStatus.eLast){
						kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins -= (int)kVars.E_Multas.eRisk;
						kVars.vSetIncident (kVars.E_TrfIncident.eAgent, true, "Player");
						eFineType = kVars.E_Multas.eRisk;
					}
				}

				// Outside a running race the coins are reset to zero instead of added.
				if (kVars.peGameState == kVars.E_GameState.eRaceOn) {
					kPlayerCtrlr.pkPlayer.axRacers [kGmParamsCtrlr.piLevelCurr].iCoins += gscStEvs.piCoins;
				} else {
					kPlayerCtrlr.pkPlayer.axRacers [kGmParamsCtrlr.piLevelCurr].iCoins = 0;
				}

				// Nevo numero de evaluaciones en la carrera
				kPlayerCtrlr.pkPlayer.axRacers [kGmParamsCtrlr.piLevelCurr].iStEvs +=1;

				// Economía final del carro
				kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].fFuel_l = gscPlayerVals.pfFuelCons_l;
				
				// Guardar records
				kPlayerCtrlr.vSaveBestRecord (kVars.pxTrfInc.bInRace, bFinishRace);

				
				if(bFinishRace){
					kVars.vEndRace (kVars.E_EndGame.eShowResult);
				} else {
					// Foto del flash
					Singleton<scpCamShot>.Instance.vCamPhoto (eFineType);
				}
			}
		}
	}

	/// <summary>
	/// Clears the warning incident when the player's body leaves.
	/// </summary>
	void OnTriggerExit(Collider x_Collider){
		if (x_Collider.tag == kVars.SZ_tgBody) {
			if(x_Collider.transform.parent.tag == kVars.SZ_Player){
				kVars.vSetIncident (kVars.E_TrfIncident.eWarning, false, string.Empty);
			}
		}
	}
}
