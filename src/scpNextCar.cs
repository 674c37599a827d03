using UnityEngine;

public class scpNextCar : MonoBehaviour {

    [SerializeField]
    scpWPSpawner gscSpw;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Both branches only log the name of the collider that left the trigger.
    /// </summary>
    void OnTriggerExit(Collider collider) {
        if (collider.tag== kVars.SZ_tgCar)//el coche sale del seguimiento
        {
            Debug.Log(collider.name);
        }
        else
        {
            Debug.Log(collider.name);
        }
    }
}
