/*
 * Animates a collectible coin. From Start it spins every frame and bobs up and down; both run as
 * Timing coroutines tagged with this object's instance id and a shared tag. When the player
 * touches it during the race, a coin sound plays, the current level's racer gains a coin, bobbing
 * stops, and the coin rises 15 units over one second before its tagged coroutines are killed and
 * the object is destroyed. A player touch in any other game state sets that racer's coins to zero
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class scpGoldController : MonoBehaviour {

	private const string SZ_CrtGoldC = "CrtGoldC";
	private bool gbStopBounce = false;
	private Transform gtMe = null;

	void Start() {
		gtMe = transform;
		Timing.RunCoroutine(ieRotate(), gameObject.GetInstanceID(), SZ_CrtGoldC);						// Create a coroutine list based on instance id and name base on sz_Crt
		Timing.RunCoroutine(ieBounce(), gameObject.GetInstanceID(), SZ_CrtGoldC);
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == kVars.SZ_Player) {
			if(kVars.peGameState == kVars.E_GameState.eRaceOn) {
				Singleton<calraNix.scpSoundManager>.Instance.vPlaySound(Singleton<calraNix.scpSoundManager>.Instance.pkCoin, true, 1f);
				kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins++;
				// Setting this flag makes ieBounce exit at its next step. ieRotate keeps spinning
				// until vDestroyMe kills the tagged coroutines.
				gbStopBounce = true;
				Timing.RunCoroutine(ieGoUp(), gameObject.GetInstanceID(), SZ_CrtGoldC);						// Create a coroutine list based on instance id and name base on sz_Crt
			}
			else {
				kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins = 0;
			}
		}
	}
		
	IEnumerator<float> ieRotate () {
		while(true) {
			//Rotate first, no delay 
			gtMe.Rotate (Vector3.down*5);
			// Yielding 0 resumes on the next frame, so the spin is 5 degrees per frame and gets
			// faster at higher frame rates.
			yield return 0;
		}
	}

	IEnumerator<float> ieBounce () {
		while (true) {
			//Bounce out half
			Vector3 v3StartPos = gtMe.position;
			Vector3 v3EndPos = v3StartPos + new Vector3 (0, 1f, 0);

			float fT = 0;
			while (fT < .5f) {

				// Checked before every step, so a collected coin stops bobbing at once and leaves
				// the position to ieGoUp.
				if (gbStopBounce) yield break;

				fT += Time.deltaTime;

				float fFraction = fT / .5f;

				gtMe.position = Vector3.Lerp (v3StartPos, v3EndPos, fFraction);

				yield return 0;
			}
			//Bounce back half
			float fR = 0;
			while (fR < .5f) {

				if (gbStopBounce) yield break;

				fR += Time.deltaTime;

				float fFraction = fR / .5f;

				gtMe.position = Vector3.Lerp(v3EndPos, v3StartPos, fFraction);

				yield return 0;
			}
		}
	}

	IEnumerator<float> ieGoUp () {
		//Go up
		Vector3 v3StartPos = gtMe.position;
		Vector3 v3EndPos = v3StartPos + new Vector3 (0, 15f, 0);

		float fT = 0;
		while (fT < 1f) {

			fT += Time.deltaTime;

			float fFraction = fT / 1f;

			// The fraction can slightly pass 1 on the last frame, but Vector3.Lerp clamps it, so
			// the coin ends exactly 15 units up.
			gtMe.position = Vector3.Lerp (v3StartPos, v3EndPos, fFraction);

			yield return 0;
		}
		//Now we destroy
		vDestroyMe ();
	}

	IEnumerator<float> ieStopBounce() {
		//Go up
		Vector3 v3StartPos = gtMe.position;
		Vector3 v3EndPos = v3StartPos + new Vector3(0, 15f, 0);

		float fT = 0;
		while(fT < 1f) {

			fT += Time.deltaTime;

			float fFraction = fT / 1f;

			gtMe.position = Vector3.Lerp(v3StartPos, v3EndPos, fFraction);

			yield return 0;
		}
		//Now we destroy
		Destroy(gameObject);
	}

	void vDestroyMe() {
		// Uses the same instance id and tag as at start, so the endless ieRotate stops before the
		// object is gone.
		Timing.KillCoroutines (gameObject.GetInstanceID (), SZ_CrtGoldC);
		Destroy (gameObject);
	}
}
