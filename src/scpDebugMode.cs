/*
 * Turns every listed renderer on or off once at start, following the serialized debug flag.
 */
using UnityEngine;

public class scpDebugMode : MonoBehaviour {
	[SerializeField] private Renderer[] gascRndrs = null;
	[SerializeField] private bool gbDebug = false;

	void Start() {
		vSetDebug(gbDebug);
	}

	void vSetDebug(bool b_Visible) {
		foreach(Renderer r in gascRndrs) {
			r.enabled = b_Visible;
		}
	}
}
