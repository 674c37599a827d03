/*
 * Shows a text on every TextMesh in gascChrono, keeping the last text in gszText; vSetTime formats
 * seconds with kVars.szFormatCrono first.
 */
using UnityEngine;

public class scpSetStEvChrono : MonoBehaviour {
	[SerializeField]
	TextMesh[] gascChrono = null;
	[SerializeField]
	string	gszText = string.Empty;
	
	// Use this for initialization
	void Start () {
		vSetText (gszText);
	}

	public void vSetTime(float f_Time_s){
		vSetText (kVars.szFormatCrono (f_Time_s));
	}

	void vSetText(string sz_Text){
		gszText = sz_Text;

		foreach (TextMesh tm in gascChrono) {
			tm.text = gszText;
		}
	}
}
