using UnityEngine;

/// <summary>
/// Only logs when the object is enabled or disabled.
/// </summary>
public class scpOnEnabled : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnDisable(){
		Debug.Log (name + "script was disabled");
	}
	
	void OnEnable(){
		Debug.Log(name + " was enabled");
	}
}
