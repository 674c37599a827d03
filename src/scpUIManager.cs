/*
 * Turns the on-screen joystick into a menu. Update maps the stick's position to a cell of a 3x3
 * grid and runs that cell's action: swap buildings, camera position, springs, traffic-light mode,
 * slide buttons, next camera, or zoom. Most actions set a busy flag and clear it in a
 * MovementEffects coroutine after a delay, so a held stick fires them once per delay. It also
 * switches the start, game and game-over panels as the state changes, keeps a rolling console of
 * messages, refreshes a chrono line each second and grants daily rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

using calraNix;

public class scpUIManager : MonoBehaviour
{
	//////////////////////////////////////////////////////////////////////
	// MONOBEHAVIOUR EVENTS
	//////////////////////////////////////////////////////////////////////

	private void Awake()
	{
		// The console starts with the Text's scene content as its first line, so the list is never
		// empty when ieShowConsole reads its last entry.
		glszConsoleLines = new List<string>();
		glszConsoleLines.Add(guitxConsole.text);
	}

	private void OnEnable () 
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable stops the static score event from
		// calling this component while it is disabled.
		scpScoreManager.pevScoreUpdated += vOnScoreUpdated;
	}

	private void OnDisable ()
	{
		scpScoreManager.pevScoreUpdated -= vOnScoreUpdated;
	}

	// Use this for initialization
	void Start()
	{
		gscScoreAnimator = puitxScore.GetComponent<Animator>();

		gscTJCtl = gameObject.GetComponent<scpTrafficJamCtrl>();

		// vReset runs before anything else so the game buttons' starting Y is recorded before any
		// slide moves them.
		vReset();

		vShowStartUI();

		kPlayerCtrlr.vResetRace(kGmParamsCtrlr.piLevelCurr);

		Timing.RunCoroutine(ieTaximeter());

		// The game starts with the second camera shown, which is what eLast means in vSetCamera,
		// and with the camera in its top position.
		vSetCamera(kVars.E_NCams.eLast);
		vSetCameraPosition(kVars.E_CamPos.eTop);
	}


	/// <summary>
	/// The console keeps at most 8 lines, and each message leaves it visible for 4 seconds.
	/// </summary>
	const int I_CONSOLE_LINES = 8;
	const float F_Console_s = 4f;
	[Header("Aux label")]
	[SerializeField]
	Transform gtWP;
	[Header("Trf Incidents")]
	[SerializeField]
	Transform gtSpLimit;
	[SerializeField]
	Transform gtCollision;
	[SerializeField]
	Transform gtSprModeUsed;
	[SerializeField]
	Transform gtTrfJam;
	[SerializeField]
	Transform gtWarning;
	[SerializeField]
	Transform gtOutTime;
	[SerializeField]
	Transform gtInRace;
	[Header("Console")]
	[SerializeField]
	Transform gtConsole;
	[SerializeField]
	Text guitxConsole;
	private List<string> glszConsoleLines;
	[Header("Holders")]
	[SerializeField]
	Transform gtHolderSprings;
	[Header("2nd Camera")]
	[SerializeField]
	Transform gt2ndCamera;

	// Update is called once per frame
	void Update()
	{
		if (poMainCanvas.activeSelf && gscJoystick.gameObject.activeSelf)
		{
			// The action for a cell runs on every frame the stick stays there. Actions guarded by
			// gbJstInChange, gbCamsChanging or gbBtsSlide run once and then stay blocked until
			// their coroutine clears the flag.
			geJstPos = eGetJstPos();
			
			switch (geJstPos)
			{
			case E_JstPos.eTL:
				vSwapBuilding();
				break;

			case E_JstPos.eTC:
				vSwapCameraPosition();
				break;

			case E_JstPos.eTR:
				vSwapSprings();
				break;

			// Zoom works only during a race and away from the top view. A negative horizontal
			// value grows orthographicSize and fieldOfView, and a positive one shrinks them, at
			// gfZoomSpeed per second. Both are clamped to gv2ZoomLimits, 15 to 50 by default. The
			// waypoint label and route path stay shown while zooming.
			case E_JstPos.eML:
			case E_JstPos.eMR:
				if (kVars.peGameState == kVars.E_GameState.eRaceOn)
				{
					if (kVars.peCamPos != kVars.E_CamPos.eTop)
					{
						if (geJstPos == E_JstPos.eML || geJstPos == E_JstPos.eMR)
						{
							kVars.vSetActive(gtWP, true);
							gscRoute.vShowPath(true);
							gscCam.orthographicSize =
								Mathf.Clamp(
									gscCam.orthographicSize - gscJoystick.horizontal * gfZoomSpeed * Time.deltaTime,
									gv2ZoomLimits.x,
									gv2ZoomLimits.y);
							gscCam.fieldOfView =
								Mathf.Clamp(
									gscCam.fieldOfView - gscJoystick.horizontal * gfZoomSpeed * Time.deltaTime,
									gv2ZoomLimits.x,
									gv2ZoomLimits.y);
						}
					}
				}
				break;

			case E_JstPos.eBL:
				vSwapModeTL();
				break;

			case E_JstPos.eBC:
				vSwapSlideBts();
				break;

			case E_JstPos.eBR:
				vNextCamera();
				break;

			// Moving the stick back to the centre hides the waypoint label and the route path.
			case E_JstPos.eMC:
				kVars.vSetActive(gtWP, false);
				gscRoute.vShowPath(false);
				break;
			}

			// Race time grows only on frames where the canvas and joystick are active, and is
			// reset to 0 while the game is prepared.
			if (kVars.peGameState == kVars.E_GameState.eRaceOn)
			{
				kPlayerCtrlr.pkPlayer.fTCurrent_s += Time.deltaTime;
			}
			else if (kVars.peGameState == kVars.E_GameState.ePrepare)
			{
				kPlayerCtrlr.pkPlayer.fTCurrent_s = 0f;
			}
		}
	}

	public void vGameManager_GameStateChanged(kVars.E_GameState e_NewState, kVars.E_GameState e_OldState)
	{
		kVars.peGameState = e_NewState;
		if (e_NewState == kVars.E_GameState.eRaceOn)
		{
			vShowGameUI();
		}
		else if (e_NewState == kVars.E_GameState.eGameOver)
		{
			// Invoke looks the method up by its name, so this string has to match vShowGameOverUI.
			Invoke("vShowGameOverUI", 0.5f);
		}
	}

	private void vOnScoreUpdated(int i_NewScore)
	{
		gscScoreAnimator.Play(kVars.SZ_NewScore);
	}

	//////////////////////////////////////////////////////////////////////
	// GLOBALS
	//////////////////////////////////////////////////////////////////////
	[HeaderAttribute("Object References")]
	public scpGameManager pscGameManager;
	public scpCameraController pscCamController;
	public scpDailyRewardController gscDailyRewardController;
	
	[HeaderAttribute("Buildings")]
	[SerializeField]
	public scpHideWorld gscHWorld;
	
	[HeaderAttribute("Canvas")]
	public GameObject poMainCanvas;
	public GameObject poSettingsCanvas;
	public GameObject poStoreCanvas;
	[SerializeField]
	public Transform gtHolderGameBts;
	[SerializeField]
	private Vector2 gv2GameBtsY = new Vector2(0f, 0f);
	public GameObject poBlackPanel;
	public GameObject poHeader;
	public Text puitxScore;
	public Text puitxBestScore;
	public Text puitxChrono;
	public GameObject poCharacterSelectBtn;
	public Text puitxDailyRewardBtnText;
	public GameObject poRewardUI;
	public GameObject poSoundOffBtn;
	public GameObject poSoundOnBtn;
	public GameObject poMusicOnBtn;
	public GameObject poMusicOffBtn;

	// Joystick Pos;
	//	123 T
	//	456 M
	//	789 B
	private enum E_JstPos
	{
		eTL,
		eTC,
		eTR,
		eML,
		eMC,
		eMR,
		eBL,
		eBC,
		eBR
	}
	private Animator gscScoreAnimator;
	private bool gbIsWatchAdsForCoinBtnActive;

	[Header("Joystick")]
	[SerializeField]
	UIJoystick gscJoystick;
	[SerializeField]
	Camera gscCam;
	[SerializeField]
	private float gfZoomSpeed = 1f;
	[SerializeField]
	private Vector2 gv2ZoomLimits = new Vector2(15f, 50f);
	[SerializeField]
	scpWPRoute gscRoute;

	private E_JstPos geJstPos = E_JstPos.eMC;

	scpTrafficJamCtrl gscTJCtl;
	private const float F_JstDelay_s = 2f;
	private bool gbJstInChange;

	kVars.E_NCams geNCams;

	public static bool pbFirstLoad = true;

	#region BUILDING

	private void vSwapBuilding()
	{
		// gbJstInChange is shared by the building, springs, next-camera and traffic-light actions,
		// so any one of them blocks all the others for F_JstDelay_s (2 s).
		if(gbJstInChange) return;
		gbJstInChange = true;
		Timing.RunCoroutine(ieSwapBuilding());
	}

	private IEnumerator<float> ieSwapBuilding()
	{
		gscHWorld.vSwapVisible();
		yield return Timing.WaitForSeconds(F_JstDelay_s);
		gbJstInChange = false;
	}
	#endregion

	#region CAMERA

	public void vSwapCameraPosition()
	{
		if(!gbCamsChanging)
		{
			gbCamsChanging = true;
			// With a driver-only camera the position is set directly and the flag released at
			// once, so there is no cooldown.
			if (kGmParamsCtrlr.kCurr().bCamOnlyDriver)
			{
				vSetCameraPosition(kVars.E_CamPos.eDriver);
				gbCamsChanging = false;
			}
			else
			{
				// The coroutine gets this object's instance ID and the SZ_CrShowButtons tag, the
				// same tag the button slide uses.
				Timing.RunCoroutine(ieSwapCameraPosition(), gameObject.GetInstanceID(), SZ_CrShowButtons);
			}
		}
	}

	public void vSetCameraPosition(kVars.E_CamPos e_CamPos)
	{
		scpCameraController camCtrl = gscCam.GetComponent<scpCameraController>();
		if (camCtrl != null)
		{
			camCtrl.vSetMode(e_CamPos);
		}
	}

	private IEnumerator<float> ieSwapCameraPosition()
	{
		scpCameraController scCC = gscCam.GetComponent<scpCameraController>();
		if (scCC != null)
		{
			scCC.vNextMode();
		}
		yield return Timing.WaitForSeconds(1.0f);
		// Another position swap is accepted only after this 1-second wait.
		gbCamsChanging = false;
	}
	#endregion

	public void vSelectCharacter()
	{
		kVars.vEndRace(kVars.E_EndGame.eGarage);
	}

	#region WPN_SPRINGS

	public void vSetSprings(E_MotionType e_Type)
	{
		if(gbJstInChange) return;
		gbJstInChange = true;
		kVars.peMotionType = e_Type;
		Timing.RunCoroutine(ieSetSprings(kVars.peMotionType));
	}

	void vSwapSprings()
	{
		if(gbJstInChange) return;
		gbJstInChange = true;
		// eCar becomes eDamped, and any other type becomes eCar, so repeated swaps alternate
		// between those two.
		kVars.peMotionType =
			kVars.peMotionType != E_MotionType.eCar ? E_MotionType.eCar : E_MotionType.eDamped;
		Timing.RunCoroutine(ieSetSprings(kVars.peMotionType));
	}

	IEnumerator<float> ieSetSprings(E_MotionType e_MType)
	{
		// The springs holder is visible only in damped mode, and switching to it during a race
		// records the spring-mode incident.
		bool bSpring = e_MType == E_MotionType.eDamped;
		kVars.vSetActive(gtHolderSprings, bSpring);
		if (kVars.peGameState == kVars.E_GameState.eRaceOn)
		{
			if (bSpring)
			{
				kVars.vSetIncident(kVars.E_TrfIncident.eSprModeUsed, true, string.Empty);
			}
		}

		// Every car gets the new motion type and collision settings marked as player-controlled
		// with the event system on. A car with no scpCarCollisions among its children is only
		// logged.
		foreach(kCarValues kCarVal in kVars.plkCarValues)
		{
			kCarVal.peMotionCopyingType = kVars.peMotionType;
			
			Transform trCar = kCarVal.transform;
			scpCarCollisions scCarColls = trCar.GetComponentInChildren<scpCarCollisions>();
			if(scCarColls != null)
			{
				bool bMissContol = true;
				bool bCarModel = kCarVal.peMotionCopyingType == E_MotionType.eCar;
				bool bNPC = false;	//	Player controlled vehicle

				bool bEvS = true;	//	Event System
				scCarColls.vSetParams(bMissContol, bCarModel, bNPC, bEvS);
			}
			else
			{
				Debug.Log(name + " : " + trCar.name + " ERROR: No Collisions");
			}
		}
		yield return Timing.WaitForSeconds(F_JstDelay_s);
		gbJstInChange = false;
	}
	#endregion

	#region CAM_NEXT
	private void vNextCamera()
	{
		if(gbJstInChange) return;
		gbJstInChange = true;
		Timing.RunCoroutine(ieNextCamera());
	}

	private IEnumerator<float> ieNextCamera()
	{
		// Steps to the next E_NCams value. Only eLast shows the second camera, and eMain leaves it
		// hidden.
		geNCams = kVars.eGetNextValue<kVars.E_NCams>(geNCams);
		kVars.vSetActive(gt2ndCamera, false);
		switch (geNCams)
		{
		case kVars.E_NCams.eMain:
			break;
		case kVars.E_NCams.eLast:
			kVars.vSetActive(gt2ndCamera, true);
			break;
		}
		yield return Timing.WaitForSeconds(F_JstDelay_s);
		gbJstInChange = false;
	}

	public void vSetCamera(kVars.E_NCams e_Cam)
	{
		geNCams = e_Cam;
		kVars.vSetActive(gt2ndCamera, false);
		switch (geNCams)
		{
		case kVars.E_NCams.eMain:
			break;
		case kVars.E_NCams.eLast:
			kVars.vSetActive(gt2ndCamera, true);
			break;
		}
	}
	#endregion

	#region MODE_TL
	void vSwapModeTL()
	{
		//	Blocking check
		if (gbJstInChange) return;
		gbJstInChange = true;
		Timing.RunCoroutine(ieSwapModeTL());
	}

	private IEnumerator<float> ieSwapModeTL()
	{
		// Every car is set to awareness mode when pbModeTL turns true, and to normal mode
		// otherwise.
		kVars.pbModeTL = !kVars.pbModeTL;
		if (gscTJCtl == null) yield return 0.0f;

		foreach (kCarValues kCarVal in kVars.plkCarValues)
		{
			kCarVal.peTL = kVars.pbModeTL ? kVars.E_ModeTL.eAwareness : kVars.E_ModeTL.eNormal;
		}
		yield return Timing.WaitForSeconds(F_JstDelay_s);
		gbJstInChange = false;
	}
	#endregion
	#region INTERFACE_RELATED

	#region CONSOLE
	public void vShowConsoleMsg(string sz_Verbose)
	{
		// An empty message is ignored.
		if(sz_Verbose != string.Empty)
			Timing.RunCoroutine(ieShowConsole(sz_Verbose, F_Console_s)
			                    , gameObject.GetInstanceID(), SZ_CrShowConsole
			                    );
	}

	public void vShowIncident()
	{
		kVars.vSetActive(gtInRace, !kVars.pxTrfInc.bInRace);
		kVars.vSetActive(gtConsole, false);
		kVars.vSetActive(gtSpLimit, kVars.pxTrfInc.bSpLimit);
		kVars.vSetActive(gtCollision, kVars.pxTrfInc.bAccident);
		kVars.vSetActive(gtSprModeUsed, kVars.pxTrfInc.bSprModeUsed);
		kVars.vSetActive(gtTrfJam, kVars.pxTrfInc.bTrfJam);
		kVars.vSetActive(gtWarning, kVars.pxTrfInc.bWarning);
		kVars.vSetActive(gtOutTime, kVars.pxTrfInc.bOutTime);
	}

	public void vShowIncident(kVars.E_TrfIncident e_Inc, string sz_Verbose)
	{
		kVars.vSetActive(gtInRace, !kVars.pxTrfInc.bInRace);
		kVars.vSetActive(gtSpLimit, kVars.pxTrfInc.bSpLimit);
		kVars.vSetActive(gtCollision, kVars.pxTrfInc.bAccident);
		kVars.vSetActive(gtSprModeUsed, kVars.pxTrfInc.bSprModeUsed);
		kVars.vSetActive(gtTrfJam, kVars.pxTrfInc.bTrfJam);
		kVars.vSetActive(gtWarning, kVars.pxTrfInc.bWarning);
		kVars.vSetActive(gtOutTime, kVars.pxTrfInc.bOutTime);
		if(sz_Verbose != string.Empty)
			Timing.RunCoroutine(ieShowConsole(e_Inc + ": " + sz_Verbose, F_Console_s)
			                    , gameObject.GetInstanceID(), SZ_CrShowConsole
			                    );
	}

	private IEnumerator<float> ieShowConsole(string sz_Msg, float f_Delay_s)
	{
		Debug.Log(name + " : " + sz_Msg);
		string szNewLine = sz_Msg + "\n";
		// A message equal to the newest line is dropped, so repeats don't fill the console.
		if(glszConsoleLines[glszConsoleLines.Count - 1] == szNewLine)
		{
			yield return 0.0f;
			yield break;
		}
		
		// Below 8 lines the message is appended. Once the list is full, every line shifts up one
		// and the message takes the last slot, so lines "A".."H" plus "I" leave "B".."I".
		if(glszConsoleLines.Count < I_CONSOLE_LINES)
		{
			glszConsoleLines.Add(sz_Msg + "\n");
		}
		else
		{
			for(int i = 1; i < I_CONSOLE_LINES; i++)
			{
				glszConsoleLines[i - 1] = glszConsoleLines[i];
			}

			glszConsoleLines[I_CONSOLE_LINES - 1] = sz_Msg + "\n";
		}
		// The whole list is rebuilt into the Text, which is shown for f_Delay_s seconds and then
		// hidden.
		kVars.vSetActive(gtConsole, true);
		guitxConsole.text = string.Empty;
		for(int i = 0; i < glszConsoleLines.Count; i++)
		{
			guitxConsole.text += glszConsoleLines[i];
		}
		yield return Timing.WaitForSeconds(f_Delay_s);
		
		kVars.vSetActive(gtConsole, false);
	}
	#endregion

	#endregion

	const string SZ_CrShowConsole = "CrShowConsole";


	void vReset()
	{
		kVars.vKillCoroutines();

		// Saves the buttons' scene Y in gv2GameBtsY.x as their resting height for ieSwapSlideBts.
		gv2GameBtsY.x = gtHolderGameBts.localPosition.y;

		poMainCanvas.SetActive(true);
		poSettingsCanvas.SetActive(false);
		poBlackPanel.SetActive(false);
		poHeader.SetActive(false);
		puitxScore.gameObject.SetActive(false);
		poCharacterSelectBtn.SetActive(false);
	}

	public void vShowStartUI()
	{
		kVars.vKillCoroutines();

		poMainCanvas.SetActive(true);
		poSettingsCanvas.SetActive(false);
		poHeader.SetActive(true);
		poCharacterSelectBtn.SetActive(true);
	}

	public void vShowGameUI()
	{
		kVars.vKillCoroutines();

		poHeader.SetActive(true);
		puitxScore.gameObject.SetActive(true);
		poCharacterSelectBtn.SetActive(false);
		
		kVars.vSetActive(gtHolderGameBts, true);
	}

	public void vShowGameOverUI()
	{
		poBlackPanel.SetActive(false);
		poHeader.SetActive(false);
		puitxScore.gameObject.SetActive(false);
		
		kVars.vSetActive(gtHolderGameBts, false);
		kVars.vSetActive(poRewardUI.transform, true);
	}

	const string SZ_CrShowButtons = "CrShowButtons";

	IEnumerator<float> ieTaximeter()
	{
		while (true)
		{
			// Race time is cut to whole seconds. Coins, time and level are then padded to 4, 3 and
			// 2 digits, so 42 coins and 75.6 s on level 3 give "0042 075 03".
			kPlayerCtrlr.pkPlayer.axRacers [kGmParamsCtrlr.piLevelCurr].iTimeLast_s = 
				(int)kPlayerCtrlr.pkPlayer.fTCurrent_s;
			puitxChrono.text = kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins.ToString("0000") + " " +
				kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iTimeLast_s.ToString("000") + " " +
				kGmParamsCtrlr.piLevelCurr.ToString("00");
			yield return Timing.WaitForSeconds(1f);
		}
	}

	#region GCanvas Events
	
	public void vEndGame()
	{
		kVars.vKillCoroutines();
		pscGameManager.vGameOver();
	}

	public void vRestartGame()
	{
		Debug.Log(name + " ReStart Game");
		kVars.vReloadLevel();
	}

	void vOnCompleteRewardedAdToEarnCoins()
	{
	}



	#endregion

	#region Daily Reward
	public void vGrabDailyReward()
	{
		// Check that countdown has terminated
		if(scpDailyRewardController.Instance.pxTimeUntilReward <= System.TimeSpan.Zero)
		{
			float f_RewardValue = UnityEngine.Random.Range(this.gscDailyRewardController.pfMinRewardValue, this.gscDailyRewardController.pfMaxRewardValue);
			
			// The value is rounded to the nearest integer, then down to a multiple of 5 by integer
			// division, so 23.7 becomes 24 and then 20.
			int i_RewardValue = Mathf.RoundToInt(f_RewardValue) / 5 * 5;
			
			vShowRewardUI(i_RewardValue);
			
			// The next reward time is set only after a reward has been granted. Until the
			// countdown ends, the method does nothing.
			scpDailyRewardController.Instance.vSetNextRewardTime(
				this.gscDailyRewardController.piRewardIntervalHours,
				this.gscDailyRewardController.piRewardIntervalMinutes,
				this.gscDailyRewardController.piRewardIntervalSeconds);
		}
	}
	
	public void vShowRewardUI(int i_Reward)
	{
		poRewardUI.SetActive(true);
		poRewardUI.GetComponent<scpRewardUIController>().vReward(i_Reward);
	}
	
	public void vHideRewardUI()
	{
		poRewardUI.SetActive(false);
	}
	#endregion

	public void vShowLeaderboardUI()
	{
	}
	
	public void vToggleSound()
	{
		Singleton<scpSoundManager>.Instance.vToggleMute();
	}

	public void vToggleMusic()
	{
		Singleton<scpSoundManager>.Instance.vToggleMusic();
	}

	public void vSwapSlideBts()
	{
		if(!gbBtsSlide)
		{
			gbBtsSlide = true;
			Timing.RunCoroutine(ieSwapSlideBts(), gameObject.GetInstanceID(), SZ_CrShowButtons);
		}
	}

	bool gbBtsSlide = false;

	private IEnumerator<float> ieSwapSlideBts()
	{
		// Moves the buttons between gv2GameBtsY.y and their resting height in gv2GameBtsY.x.
		// Assigning a Vector2 sets the local Z to 0.
		gtHolderGameBts.localPosition = 
			gtHolderGameBts.localPosition.y != gv2GameBtsY.y ? 
			new Vector2(
				gtHolderGameBts.localPosition.x,
				gv2GameBtsY.y) : 
				new Vector2(
					gtHolderGameBts.localPosition.x,
					gv2GameBtsY.x);
		yield return Timing.WaitForSeconds(1.0f);
		gbBtsSlide = false;
	}

	public void vSwapCameraMode()
	{
		gscCam.orthographic = !gscCam.orthographic;
	}

	bool gbCamsChanging = false;

	#region MENU
	public void vMenuExit()
	{
		kVars.vEndRace(kVars.E_EndGame.eQuit);
	}

	public void vRateApp()
	{
		KUtilities.vRateApp();
	}

	public void vOpenTwitterPage()
	{
		KUtilities.vOpenTwitterPage();
	}

	public void vOpenFacebookPage()
	{
		KUtilities.vOpenFacebookPage();
	}

	public void vButtonClickSound()
	{
		KUtilities.vButtonClickSound();
	}

	public void vBtShowSettings()
	{
		kVars.vSwapActive(poSettingsCanvas.transform);
	}
	#endregion

	#region JOYSTICK_POS
	/// <summary>
	/// Rows run top to bottom and columns left to right, following the order of E_JstPos.
	/// </summary>
	static readonly E_JstPos[,] gaeJstGrid =
	{
		{ E_JstPos.eTL, E_JstPos.eTC, E_JstPos.eTR },
		{ E_JstPos.eML, E_JstPos.eMC, E_JstPos.eMR },
		{ E_JstPos.eBL, E_JstPos.eBC, E_JstPos.eBR }
	};

	//	Column and row of the stick in a 3x3 grid, -1 when on a border
	static int iGetZone(float f_Value, float f_Dead)
	{
		// A value exactly at plus or minus f_Dead matches no branch and returns -1.
		if (f_Value < -f_Dead) return 0;
		if (f_Value > -f_Dead && f_Value < f_Dead) return 1;
		if (f_Value > f_Dead) return 2;
		return -1;
	}

	private E_JstPos eGetJstPos()
	{
		// The dead zone covers one sixth of the axis on each side of zero.
		const float F_Dead = 0.16666666f;
		int iCol = iGetZone(gscJoystick.horizontal, F_Dead);
		// The vertical zone is flipped so a stick pushed up (zone 2) lands in row 0, the top row.
		// A -1 zone gives a column below 0 or a row of 3, and both count as centre. For example,
		// horizontal 0.5 and vertical 0.9 give column 2, row 0, which is eTR.
		int iRow = 2 - iGetZone(gscJoystick.vertical, F_Dead);
		if (iCol < 0 || iRow > 2) return E_JstPos.eMC;
		return gaeJstGrid[iRow, iCol];
	}
	#endregion
}
