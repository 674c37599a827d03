/*
 * Singleton component whose static accessor logs a message when gscCurrent is null and returns the
 * field either way.
 */
using UnityEngine;

public class scpSkins : Singleton<scpSkins>{
    protected static scpSkins gscCurrent;
    protected static scpSkins pscCurrent
    {
        get
        {
            if (gscCurrent == null)
            {
                Debug.Log("scpSkins no loaded!!!");
            }
            return gscCurrent;
        }
    }
    void Awake() {

    }
	void Start () {
		
	}
	
	void Update () {
		
	}
}
