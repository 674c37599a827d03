using UnityEngine;

public class scpCharacter : MonoBehaviour {

	public bool pbIsUnlocked 
	{
		get
		{ 
			// A car is unlocked when it is free or when its upper-case object name is stored in
			// PlayerPrefs as 1. Renaming the object loses the unlock.
			return (pbIsFree || PlayerPrefs.GetInt(gszCarID, 0) == 1);
		}
	}							// True if the character is unlocked to use

	public int piCharacterSequenceNumber;			// The character's number in line

	public int piPrice;

	public bool pbIsFree;

	// The name of the character
	private string gszCarID;

	private void Awake()
	{
		gszCarID = this.name;
		gszCarID = gszCarID.ToUpper();
	}

	public bool bUnlock()
	{
		if (pbIsUnlocked)
		{
			return true;
		}

		// Coins for the current level are compared but not deducted here.
		if (kPlayerCtrlr.pkPlayer.axRacers [kGmParamsCtrlr.piLevelCurr].iCoins >= piPrice)
		{
			PlayerPrefs.SetInt(gszCarID, 1);
			PlayerPrefs.Save();
			return true;
		}

		return false;

	}

}
