using UnityEngine;

public class scpCharacterManager : Singleton<scpCharacterManager>
{
	protected static scpCharacterManager gscCurrent;
	// The currently active character
	public GameObject[] paoCharacters;			// An array of possible characters (names and prefabs)

	// Preferences

	public static readonly string SZ_CURRENT_CHARACTER_KEY = "SGLIB_CURRENT_CHARACTER";

	protected static scpCharacterManager pscCurrent
	{
		get
		{
			// Nothing shown assigns gscCurrent, so this logs and returns null unless it is set
			// elsewhere.
			if (gscCurrent == null)
			{
				Debug.Log ("scpCharacterManager no loaded!!!");
			}
			return gscCurrent;
		}
	}

	public int piCurrentCharacterIndex
	{
		get {
			// Defaults to 0 when nothing is saved. The setter does not check the value against
			// paoCharacters.
			return PlayerPrefs.GetInt( SZ_CURRENT_CHARACTER_KEY, 0 );
		}
		set {
			PlayerPrefs.SetInt( SZ_CURRENT_CHARACTER_KEY, value );
			PlayerPrefs.Save ();
		}
	}				// Index of the character to set as current. ensure this is in the list

	private void Awake()						
	{
	}
}
