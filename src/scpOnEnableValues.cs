/*
 * Each time the object is enabled, shows the coins and last time stored in the racer entry at the
 * current level index, formatted as "coins <> time".
 */
using UnityEngine;
using UnityEngine.UI;

public class scpOnEnableValues : MonoBehaviour
{
	[SerializeField]
	private Text guitxValues;

	private void Start()
	{
	}

	private void OnEnable()
	{
		print("Get Values");
		vGetValues();
	}

	private void vGetValues()
	{
		int iCoins = kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins;
		int iTimeLast_s = kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iTimeLast_s;
		guitxValues.text = iCoins + " <> " + iTimeLast_s;
	}
}
