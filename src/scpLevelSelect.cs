/*
 * Drives a level-selection screen over the shared level list in kGmParamsCtrlr. The id field, the
 * next and previous buttons and vGetLevel all write a clamped index into
 * kGmParamsCtrlr.piLevelCurr and fill the parameter input fields from that level. vGetLevel also
 * updates the level circle. The screen also toggles a credits image, resets the player before
 * reloading the level, and opens a configured URL.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class scpLevelSelect : MonoBehaviour
{
	[SerializeField]
	private scpShowLevel gscLevelCircle;

	[SerializeField]
	private Image guiimCredits;

	[Header("FIELDS")]
	[SerializeField]
	private InputField guiifGPId;

	[SerializeField]
	private InputField guiifGPEffLevel;

	[SerializeField]
	private InputField guiifGPCarType;

	[SerializeField]
	private InputField guiifGPNCars;

	[SerializeField]
	private InputField guiifGPNStEvents;

	[SerializeField]
	private InputField guiifGPRoadCurveLimits;

	[SerializeField]
	private InputField guiifGPElasticity;

	[SerializeField]
	private InputField guiifGPCarOffset;

	[SerializeField]
	private InputField guiifGPStEvDelay;

	[SerializeField]
	private InputField guiifGPDstStEvs;

	[SerializeField]
	private InputField guiifGPDstTrigger;

	[SerializeField]
	private InputField guiifGPCicleDN;

	[SerializeField]
	private InputField guiifGPPoints;

	[SerializeField]
	private InputField guiifGPTime;

	[SerializeField]
	private string gszYoutube = string.Empty;

	private void Awake()
	{
		// The load runs only while kGmParamsCtrlr.piLevels is below 4, so an Awake with four or
		// more levels already known skips it.
		if (kGmParamsCtrlr.piLevels < 4)
		{
			Debug.Log(name + " Reading Gm Params ");
			kGmParamsCtrlr.vLoadItems();
		}
	}

	public void vGameParamRead()
	{
		Debug.Log(name + " : " + guiifGPId.text);
		// Throws on non-numeric text. Levels are limited to the loaded ones.
		kGmParamsCtrlr.piLevelCurr = Mathf.Clamp(int.Parse(guiifGPId.text), 0, kGmParamsCtrlr.plkLevel.Count - 1);
		vGameParamShow(kGmParamsCtrlr.piLevelCurr);
	}

	private void vGameParamShow(int i_Id)
	{
		try
		{
			int index = Mathf.Clamp(i_Id, 0, kGmParamsCtrlr.plkLevel.Count - 1);
			// Fields are filled only when exactly four levels are loaded; any other count leaves
			// them as they were.
			if (kGmParamsCtrlr.plkLevel.Count != 4)
			{
				return;
			}
			guiifGPId.text = kGmParamsCtrlr.plkLevel[index].iId.ToString();
			guiifGPEffLevel.text = kGmParamsCtrlr.plkLevel[index].eEffLev.ToString();
			guiifGPCarType.text = kGmParamsCtrlr.plkLevel[index].eCarType.ToString();
			guiifGPNCars.text = kGmParamsCtrlr.plkLevel[index].iNCars.ToString();
			guiifGPNStEvents.text = kGmParamsCtrlr.plkLevel[index].iNStEvents.ToString();
			// Road curve limits are shown multiplied by 1000.
			guiifGPRoadCurveLimits.text = (1000f * kGmParamsCtrlr.plkLevel[index].v3RoadCurveLimits).ToString();
			guiifGPElasticity.text = kGmParamsCtrlr.plkLevel[index].fSprElasticity.ToString();
			guiifGPCarOffset.text = kGmParamsCtrlr.plkLevel[index].fCarOffset.ToString();
			guiifGPStEvDelay.text = kGmParamsCtrlr.plkLevel[index].fStEvDelay_s.ToString();
			guiifGPDstStEvs.text = kGmParamsCtrlr.plkLevel[index].fDstStEvs.ToString();
			guiifGPDstTrigger.text = kGmParamsCtrlr.plkLevel[index].fDstTriggerStEvs.ToString();
			guiifGPCicleDN.text = kGmParamsCtrlr.plkLevel[index].fCicleDayNight_s.ToString();
		}
		catch (Exception ex)
		{
			// Any exception while filling the fields is logged and not rethrown, so the button
			// handler keeps running.
			Debug.Log(name + ": " + ex);
		}
	}

	public void vGPNext()
	{
		// Bounded to 0..Count-1, with no wrap-around.
		kGmParamsCtrlr.piLevelCurr = Mathf.Clamp(kGmParamsCtrlr.piLevelCurr + 1, 0, kGmParamsCtrlr.plkLevel.Count - 1);
		vGetLevel(kGmParamsCtrlr.piLevelCurr);
	}

	public void vGPPrev()
	{
		// Example with four levels: vGPPrev from 0 stays at 0, and vGPNext from 3 stays at 3.
		kGmParamsCtrlr.piLevelCurr = Mathf.Clamp(kGmParamsCtrlr.piLevelCurr - 1, 0, kGmParamsCtrlr.plkLevel.Count - 1);
		vGetLevel(kGmParamsCtrlr.piLevelCurr);
	}

	public void vGetLevel(int i_Level)
	{
		kGmParamsCtrlr.piLevelCurr = Mathf.Clamp(i_Level, 0, kGmParamsCtrlr.plkLevel.Count - 1);
		// The id field is overwritten with the clamped index, so an out-of-range entry is
		// corrected on screen.
		guiifGPId.text = kGmParamsCtrlr.piLevelCurr.ToString();
		vGameParamShow(kGmParamsCtrlr.piLevelCurr);
		// The circle is updated only when kCurr returns a level.
		if (kGmParamsCtrlr.kCurr() != null)
		{
			gscLevelCircle.vSetLevelLevel(kGmParamsCtrlr.kCurr().eEffLev);
		}
	}

	public void vSwapCredits()
	{
		kVars.vSwapActive(guiimCredits.transform);
	}

	public void vResetPlayer()
	{
		kPlayerCtrlr.vResetPlayer();
		kVars.vReloadLevel();
	}

	public void vOpenYoutube()
	{
		Application.OpenURL(gszYoutube);
	}
}
