using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class scpCharacterScroller : MonoBehaviour {
	const string SZ_CrtA = "CrtA";

	public Vector3 pv3CenterPoint;				// Place to check center of scroll panel

	[Header("Object References")]
	public Text puitxTotalCoins;
	public Text puitxTotalTime;
	public Text puitxTotalFuel;

	[Header("Rest")]
	public Text puitxPriceText;
	public Text puitxTimeText;
	public Text puitxFuelText;
	public Button puibtSelectButon;
	public Button puibtLockButon;

	[Header("Player Prefs")]
	[SerializeField] private Text puitxPPName = null;
	[SerializeField] private Text puitxPPLevel = null;
	[SerializeField] private Text puitxPPDistance = null;
	[SerializeField] private Text puitxPPTime = null;
	[SerializeField] private Text puitxPPFinish = null;
	[SerializeField] private Text puitxPPNoFinish = null;
	[SerializeField] private Text puitxPPCoins = null;
	[SerializeField] private Text puitxPPFuel = null;
	[SerializeField] private Text puitxPPStEvents = null;
	[SerializeField] private Image guiimMedal = null;

	GameObject goCurrentCharacter;
	GameObject goLastCurrentCharacter;

	System.Collections.IEnumerator gieRotateCoroutine;
	bool gbIsCurrentCharacterRotating;

	Vector3 gv3StartPos;
	Vector3 gv3EndPos;
	float gfStartTime;
	float gfEndTime;
	bool gbHasMoved;

	[Header("===========")]
	List<GameObject> gloListCharacter = new List<GameObject>();

	[Header("Level Params Show")]
	[SerializeField] private scpLevelSelect gscLevel = null;
	[SerializeField] private int giPointsPlayer = 0;
	[SerializeField] private int giTimePlayer = 0;

	[Header("Scroller Config")]
	public float pfMinScale = 1.0f;				// Scale of the farest character
	public float pfMaxScale = 1.5f;				// Scale of the center character
	public float pfCharacterSpace = 3.0f;		// Distance between characters

	public float pfMoveForwardAmount = 2.0f;	// Move center character offset

	public float pfSwipeThresholdX = 5.0f;		// Swip threshold, if swipped distance smaller than threshold, won't move

	public float pfSwipeThresholdY = 30.0f;		// Swip threshold in Y axis, if swipped distance larger than threshold, won't move
												// This is to prevent vertical drag enter move Character

	public float pfRotateSpeed = 30.0f;			// Center character's rotation Speed

	public float pfSnapTime = .3f;				// Timne need to snap character to center ( after user stop dragging )

	public float pfResetRotateSpeed = 180.0f;	// Reset rotation speed of non center characters

	[Range(.1f, 1.0f)]
	public float pfScrollSpeedFactor = .25f;	// Scaling factor for user swiping speed
												// Faster scroll if increase

	public Vector3 pv3OriginalScale = Vector3.one;		// The scale of the entire panel (propagete to all characters )
	public Vector3 pv3OriginalRotation = Vector3.zero;	// The rotation of the entire panel (propagete to all characters )
	public Color pcLockColor = Color.black;

	void Start() {
		pcLockColor.a = 0;
		kPlayerCtrlr.vStart();

		int currentCharacterIndex = Singleton<scpCharacterManager>.Instance.piCurrentCharacterIndex;
		// The clamp keeps the start index inside the spawned list, so an empty character array
		// makes the upper bound -1 and the later list lookup fails.
		currentCharacterIndex = Mathf.Clamp(currentCharacterIndex, 0, Singleton<scpCharacterManager>.Instance.paoCharacters.Length - 1);

		for (int i= 0; i < Singleton<scpCharacterManager>.Instance.paoCharacters.Length; i++) {
			//Calculate character relativity offset ( relate to current character )
			int characterId = i - currentCharacterIndex;

			//Spawn character first
			GameObject character = Instantiate(Singleton<scpCharacterManager>.Instance.paoCharacters[i], pv3CenterPoint, Quaternion.Euler(pv3OriginalRotation.x, pv3OriginalRotation.y, pv3OriginalRotation.z));
			scpCharacter thisChar = character.GetComponent<scpCharacter>();
			thisChar.piCharacterSequenceNumber = i;
			gloListCharacter.Add(character);

			//Change their scale, rotate and position along line
			character.transform.localScale = pv3OriginalScale;
			// Characters are laid out on one line along x, pfCharacterSpace apart, offset from the
			// start index; with space 3 and start 0, character 2 sits at center.x + 6.
			character.transform.position = pv3CenterPoint + new Vector3(characterId * pfCharacterSpace, 0, 0);

			//Set character skin locked
			Renderer rend = character.GetComponentInChildren<Renderer>();
			if (thisChar.pbIsUnlocked) {
				rend.material.SetColor ("_Color", Color.white);
			} else {
				rend.material.SetColor ("_Color", pcLockColor);
			}

			//Change parent to this in order to manage them easier ( e.cashe them all togather )
			character.transform.parent = transform;

			vSetSkin(character, i);
		}

		// The start character gets the full center treatment here, since vMoveAndScale only runs
		// once dragging begins.
		goCurrentCharacter = gloListCharacter[currentCharacterIndex];
		goCurrentCharacter.transform.localScale = pfMaxScale * pv3OriginalScale;
		goCurrentCharacter.transform.position += pfMoveForwardAmount * Vector3.forward;
		goLastCurrentCharacter = null;

		vStartRotateCurrentCharacter();
	}

	void Update () {
		#region Drag
		if (Input.GetMouseButtonDown (0)) {
			//DragStart
			gv3StartPos = Input.mousePosition;
			gfStartTime = Time.time;
			gbHasMoved = false;
		}

		else if (Input.GetMouseButton (0)) {
			//Draging
			gv3EndPos = Input.mousePosition;
			gfEndTime = Time.time;

			float distance = Mathf.Abs (gv3StartPos.x - gv3EndPos.x);

			float verticalDistance = Mathf.Abs (gv3StartPos.y - gv3EndPos.y);

			// A drag counts as a swipe only when horizontal travel reaches pfSwipeThresholdX and
			// vertical travel stays within pfSwipeThresholdY, so vertical drags don't scroll the
			// carousel.
			if (distance >= pfSwipeThresholdX && verticalDistance <= pfSwipeThresholdY) {

				gbHasMoved = true;

				if (gbIsCurrentCharacterRotating)
					vStopRotateCurrentCharacter (true);

				// Speed is pixels per second since the last sample; a zero time step within one
				// frame would divide by zero.
				float speed = distance / (gfEndTime - gfStartTime);

				Vector3 dir = (gv3StartPos.x - gv3EndPos.x < 0.0f) ? Vector3.right : Vector3.left;

				// Example: 20 px over 0.05 s gives speed 400, then 400/10 * 0.25 * deltaTime
				// scales the move.
				Vector3 moveVector = dir * (speed / 10f) * pfScrollSpeedFactor * Time.deltaTime;

				for (int i = 0; i < gloListCharacter.Count; i++) {

					vMoveAndScale (gloListCharacter [i].transform, moveVector);

				}

				// Restarting the sample here makes the next speed measure only the newest segment,
				// not the whole drag.
				gv3StartPos = gv3EndPos;
				gfStartTime = gfEndTime;
			}
		}

		// Snapping runs only after a real swipe, so a plain tap never moves or restarts the
		// carousel.
		if (Input.GetMouseButtonUp (0) && gbHasMoved) {			
			//Dtag finished
			goLastCurrentCharacter = goCurrentCharacter;
			goCurrentCharacter = oFindCharacterNearestToCenter ();
			float snapDistance = pv3CenterPoint.x - goCurrentCharacter.transform.position.x;
			StartCoroutine (ieSnapAndRotate (snapDistance));
		}
		#endregion
		#region Update UI
		scpCharacter currentCharacter = goCurrentCharacter.GetComponent<scpCharacter>();
		// The UI refreshes only when the centered character changes, not every frame.
		if (goCurrentCharacter != goLastCurrentCharacter) {
			goLastCurrentCharacter = goCurrentCharacter;
			// i_Last is the previous racer, clamped at 0 so the first character reads its own
			// entry.
			int i_Last = Mathf.Max(0, currentCharacter.piCharacterSequenceNumber - 1);
			//Get info character
			int i_Current = currentCharacter.piCharacterSequenceNumber;
			// A character stays locked until the racer before it has bSupered set; the first
			// character is never locked.
			bool bIsLocked = !kPlayerCtrlr.pkPlayer.axRacers[i_Last].bSupered && i_Current != 0;
			puibtSelectButon.gameObject.SetActive(!bIsLocked);
			puibtLockButon.gameObject.SetActive(bIsLocked);

			puitxFuelText.text = kPlayerCtrlr.pkPlayer.axRacers[i_Last].fFuel_l.ToString("0.0");

			vPPrefsShow(currentCharacter.piCharacterSequenceNumber);
			gscLevel.vGetLevel(currentCharacter.piCharacterSequenceNumber);
		}
		#endregion
	}

	private void vPPrefsShow(int i_Id) {
		//Show All Prefs for the selected character
		puitxPPName.text = kPlayerCtrlr.pkPlayer.szName;
		puitxPPLevel.text = kPlayerCtrlr.pkPlayer.eEff.ToString();
		puitxPPFinish.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iFinish.ToString();
		puitxPPNoFinish.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iNoFinish.ToString();
		puitxPPCoins.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iCoins.ToString();
		puitxPPFuel.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].fFuel_l.ToString("0.0");
		puitxPPDistance.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iDistance_m.ToString();
		puitxPPStEvents.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iStEvs.ToString();
		puitxPPTime.text = kPlayerCtrlr.pkPlayer.axRacers[i_Id].iTimeLast_s.ToString();
		kVars.vSetActive(guiimMedal.transform, kPlayerCtrlr.pkPlayer.axRacers[i_Id].bSupered);

		puitxTotalCoins.text = puitxPPCoins.text;
		puitxTotalTime.text = puitxPPTime.text;
		puitxTotalFuel.text = puitxPPFuel.text;
	}

	private void vSetSkin(GameObject o_Obj, int i_Skin) {
		scpCarSetSkin car = o_Obj.GetComponent<scpCarSetSkin>();
		if (car != null) car.vSetSkin(i_Skin);
	}

	//Move Character
	//If character too close too center, gets bigger, and move forward
	void vMoveAndScale(Transform t_CharTf, Vector3 v3_MoveVector) {
		//Move The character
		t_CharTf.position += v3_MoveVector;

		//Calculate withing the valid bracket ( the part we can choose character ) or not 
		float distance = Mathf.Abs (t_CharTf.position.x - pv3CenterPoint.x);

		//Character close to center. Approach to selected state
		if (distance < pfCharacterSpace / 2.0f) {
			// percentage is 1 at the exact center and 0 at half a spacing away; with spacing 3 and
			// distance 0.75 it is 0.5.
			float percentage = 1.0f - distance / (pfCharacterSpace / 2.0f);

			//Interpolate scale up
			float scale = Mathf.Lerp (pfMinScale, pfMaxScale, percentage);
			t_CharTf.localScale = scale * pv3OriginalScale;

			//Interpolate z-axis
			float newZ = Mathf.Lerp (0.0f, pfMoveForwardAmount, percentage);
			Vector3 tempPos = t_CharTf.position;
			tempPos.z = pv3CenterPoint.z + newZ;

			t_CharTf.position = tempPos;
		} 

		//Away from center. Back to normal state
		else {
			t_CharTf.localScale = pfMinScale * pv3OriginalScale;
			Vector3 tempPos = t_CharTf.position;
			tempPos.z = pv3CenterPoint.z;
			t_CharTf.position = tempPos;
		}
	}

	//Find the nearest character to center
	GameObject oFindCharacterNearestToCenter() {
		// -1 marks "nothing found yet", so the first character always wins the first comparison.
		float minDistance = -1.0f;
		GameObject minDisCharacter = null;
		for (int i = 0; i < gloListCharacter.Count; i++) {
			float distance = Mathf.Abs (gloListCharacter [i].transform.position.x - pv3CenterPoint.x);
			if (distance < minDistance || minDistance < 0.0f) {
				minDistance = distance;
				minDisCharacter = gloListCharacter [i];
			}
		}
		return minDisCharacter;
	}
		
	//Snapping to nearest center
	IEnumerator ieSnapAndRotate(float f_SnapDistance) {

		float fSnapDistanceAbs = Mathf.Abs (f_SnapDistance);
		float fSnapSpeed = fSnapDistanceAbs / pfSnapTime;

		// fSign is -1 or +1; a zero snap distance gives 0/0 here, but the loop below does not run
		// then.
		float fSign = f_SnapDistance / fSnapDistanceAbs;
		float fMovedDistance = 0;
		Singleton<calraNix.scpSoundManager>.Instance.vPlaySound(Singleton<calraNix.scpSoundManager>.Instance.pkTick, 
			true, 1f);
		while (Mathf.Abs (fMovedDistance) < fSnapDistanceAbs) {
			float fD = fSign * fSnapSpeed * Time.deltaTime;

			float fRemainedDistance = Mathf.Abs (fSnapDistanceAbs - Mathf.Abs (fMovedDistance));

			//Clamping
			fD = Mathf.Clamp (fD, -fRemainedDistance, fRemainedDistance);

			Vector3 v3MoveVector = new Vector3 (fD, 0, 0);

			for (int i = 0; i < gloListCharacter.Count; i++) {

				vMoveAndScale (gloListCharacter [i].transform, v3MoveVector);

			}

			fMovedDistance += fD;

			yield return null;
		}
		
		//If nearest character changed/last character unmatch / not rotating -> Change character to rotate
		if (goCurrentCharacter != goLastCurrentCharacter || !gbIsCurrentCharacterRotating) {
			vStopRotateCurrentCharacter ();
			vStartRotateCurrentCharacter ();
		}
	}

	#region Rotate
	void vStartRotateCurrentCharacter() {

		// Stopping first keeps at most one rotation coroutine running.
		vStopRotateCurrentCharacter ();
		gieRotateCoroutine = ieRotateCharacter (goCurrentCharacter.transform);
		StartCoroutine (gieRotateCoroutine);
		gbIsCurrentCharacterRotating = true;

	}

	void vStopRotateCurrentCharacter(bool b_ResetRotation = false) {

		if(gieRotateCoroutine != null)
			StopCoroutine (gieRotateCoroutine);
		
		gbIsCurrentCharacterRotating = false;

		if (b_ResetRotation) {
			// Reset only runs when requested, so a snap that keeps the same character leaves its
			// rotation alone.
			StartCoroutine (ieResetCharacterRotation (goCurrentCharacter.transform));
		}
	}

	IEnumerator ieRotateCharacter(Transform t_CharTf) {

		while (true) {
			t_CharTf.Rotate (new Vector3 (0, pfRotateSpeed * Time.deltaTime, 0));
			yield return null;
		}
	}
		
	IEnumerator ieResetCharacterRotation(Transform t_CharTf) {
		
		Vector3 v3StartRotation = t_CharTf.rotation.eulerAngles;
		Vector3 v3EndRotation = pv3OriginalRotation;

		float fTimePast = 0;
		float fRotateAngle = Mathf.Abs (v3EndRotation.y - v3StartRotation.y);
		// Reset time is angle over speed; 90 degrees at 180 per second takes 0.5 s.
		float fRotateTime = fRotateAngle / pfResetRotateSpeed;

		while (fTimePast < fRotateTime) {

			fTimePast += Time.deltaTime;

			Vector3 v3Rotation = Vector3.Lerp (v3StartRotation, v3EndRotation, fTimePast / fRotateTime);

			t_CharTf.rotation = Quaternion.Euler (v3Rotation);

			yield return null;
		}
	}
	#endregion

	public void vSelectButton() {
		// A locked character is selected only when the level's coins reach its price.
		if (!goCurrentCharacter.GetComponent<scpCharacter>().bUnlock()) return;
		//Save current selected Character
		Singleton<scpCharacterManager>.Instance.piCurrentCharacterIndex = goCurrentCharacter.GetComponent<scpCharacter>().piCharacterSequenceNumber;
		vExit();
	}

	public void vExit() {
		SceneManager.LoadScene(0);
	}
}
