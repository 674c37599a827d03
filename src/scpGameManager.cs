/*
 * Sets up one race scene. Awake resets shared game state; Start then records the current level,
 * tints the camera and sun, starts background music, copies the first four level parameter sets
 * into kGmParamsCtrlr and saves them, and finally builds the route, spawns the cars and applies
 * the current level's curve limits, camera mode and day-night cycle. Holding the open key while
 * pressing the toggle key moves to the next level index and reloads the scene. vGameOver and
 * vRestartGame are public entry points: the first sets the game-over state and stops the music,
 * the second reloads the scene after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class scpGameManager : MonoBehaviour {
	const string SZ_CrtGmMng = "CrtGmMng";

	[SerializeField] private Light glSun = null;
	[SerializeField] private scpWPSpawner gscWPSpawner = null;
	[SerializeField] private scpWPRoute gscRoute = null;
	[SerializeField] private int giLevelCurr = 0;
	public kGameParams[] pakLevelParams;

	[Header("Check to enable premium features (require EasyMobile plugin)")]
	[SerializeField] public bool pbEnablePremiumFeatures;

	[Header("Object Preferences")]
	[SerializeField] private scpUIManager gscUIManager = null;
	[SerializeField] private scpSlFactor gscSlFct = null;
	[SerializeField] private scpStreetEvs gscStEvs = null;

	#region Planes
	GameObject goNormalPlane;		// The plane for next generation point
	GameObject goLastForwardPlane;	// The previous forward plane
	GameObject goLastLeftPlane;		// The previous left plane
	GameObject goMovingPlane;		// the one who move to next generation point
	GameObject goCurrentPlane;		//current normal plane

	Vector3 gv3PlanePosition;
	Vector3 gv3ForwardDirection = Vector3.forward;
	Vector3 gv3LeftDirection = Vector3.left;

	bool 	gbFirstPlaneOnForwardIsCreated;
	bool 	gbFirstPlaneOnRightIsCreated;

	float 	gfCheckPosition;
	float 	gfPlaneScaleX;
	float 	gfPlaneScaleY;
	float 	gfPlaneScaleZ;

	int 	giCountPlane;
	int 	giCountMovingPlane;
	int 	giPlanes;
	private Transform gtMe;
	#endregion

	[Header("Game Params")]
	[SerializeField] private Color gcAmbient = Color.white;
	private int giTurn = 1;
	[Header("TRAMPAS")]
	[SerializeField] private KeyCode pxOpenKey = KeyCode.Tab;
	[SerializeField] private KeyCode pxToggleKey = KeyCode.KeypadEnter;

	private void Awake() {
		kVars.vResetGame();
	}

	void Start() {
		gtMe = transform;
		vSetup();
		// vSaveLevels runs first, so the level list is filled before vCreateRoad queries
		// kGmParamsCtrlr.
		vSaveLevels();
		vCreateRoad();
	}

	void Update() {
		//Updates for control
		if(Input.GetKey(pxOpenKey) && Input.GetKeyDown(pxToggleKey)) {
			vNextLevel();
		}
	}

	private void vSaveLevels() {
		// The list is replaced on every start, so scene reloads do not append the levels twice.
		// Only indices 0 to 3 are copied, so pakLevelParams needs at least four entries or the
		// indexing throws.
		kGmParamsCtrlr.plkLevel = new List<kGameParams>();
		for(int i = 0; i < 4; i++) {
			pakLevelParams[i].iId = i;
			kGmParamsCtrlr.vAddItem(pakLevelParams[i]);
		}
		kGmParamsCtrlr.vSaveItems();
	}

	private void vCreateRoad() {
		// Route length is the car spacing plus the space for all street events. The spawner also
		// gets the fixed value 2f, along with the current level's car count, offset, spring
		// elasticity and car type.
		float fLength = kGmParamsCtrlr.pfCarsSpace + kGmParamsCtrlr.pfStEvsSpaceAll;
		gscRoute.vCreateRouteLength(fLength);
		gscWPSpawner.vStartSpawner(kGmParamsCtrlr.kCurr().iNCars, kGmParamsCtrlr.kCurr().fCarOffset, 2f, kGmParamsCtrlr.kCurr().fSprElasticity, kGmParamsCtrlr.kCurr().eCarType);
		gscSlFct.vSetCrvFactorLimits(kGmParamsCtrlr.kCurr().v3RoadCurveLimits);
		if (kGmParamsCtrlr.kCurr().bCamOnlyDriver) {
			gscUIManager.vSetCameraPosition(kVars.E_CamPos.eDriver);
		}
		Singleton<scpCicleDN>.Instance.vSetCicleDN(kGmParamsCtrlr.kCurr().fCicleDayNight_s);
	}

	void vSetup() {
		kVars.peGameState = kVars.E_GameState.ePrepare;
		giLevelCurr = kGmParamsCtrlr.piLevelCurr;
		vSkinWorld();
		Singleton<calraNix.scpSoundManager>.Instance.vPlayMusic(Singleton<calraNix.scpSoundManager>.Instance.pkBackground, true);
	}

	public void vGameOver() {
		kVars.peGameState = kVars.E_GameState.eGameOver;
		Singleton<calraNix.scpSoundManager>.Instance.vStopMusic();
	}

	public void vRestartGame(float f_Delay) {
		MovementEffects.Timing.RunCoroutine(ieRestart(f_Delay));
	}

	System.Collections.Generic.IEnumerator<float> ieRestart(float f_Delay = 0f) {
		// The delay is waited out on the MovementEffects Timing scheduler; after it, the active
		// scene reloads by name and Awake and Start run again.
		yield return MovementEffects.Timing.WaitForSeconds(f_Delay);
		Debug.Log(name+"Restarting");
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	private void vSkinWorld() {
		Camera.main.backgroundColor = gcAmbient;
		glSun.color = gcAmbient;
	}

	private void vNextLevel() {
		// Wraps with modulo: with four entries in pakLevelParams, level 3 goes to 0. The reload
		// then rebuilds everything using the new index.
		kGmParamsCtrlr.piLevelCurr = (kGmParamsCtrlr.piLevelCurr+1)%pakLevelParams.Length;
		Debug.Log("Restart Fake: "+kGmParamsCtrlr.piLevelCurr);
		vRestartGame(0f);
	}
}
