using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Barrier move.
/// </summary>

public class scpBarrierMove : MonoBehaviour {
	const string SZ_CrtDoor  	= "CrtDoor";

	[SerializeField]
	bool gbDoorStatus 	= false;
	[SerializeField]
	bool gbDoorGo 		= false;
	[SerializeField]
	bool gbFounded		= false;
	[SerializeField]
	Vector3 	gv3DoorOpenAngle 	= new Vector3 (0.0f, 90.0f, 0.0f);
	[SerializeField]
	Vector3 	gv3DoorCloseAngle 	= new Vector3 (0.0f, 0.0f, 0.0f);
	[SerializeField]
	float 	 	gfDoorAnimSpeed 	= 2.0f;
	[SerializeField]
	Quaternion 	gqDoorOpen  = Quaternion.identity;
	[SerializeField]
	Quaternion 	gqDoorClose = Quaternion.identity;


	// Use this for initialization
	void Start () {
		gbDoorStatus = false;
		gqDoorOpen 	 = Quaternion.Euler (gv3DoorOpenAngle);
		gqDoorClose	 = Quaternion.Euler (gv3DoorCloseAngle);
	}
	
	// Update is called once per frame
	void Update () {
		// gbDoorStatus true means open, so the destination is the closed pose when open and the
		// open pose when closed. One move runs at a time, until gbDoorStatus catches up with gbFounded.
		if (gbFounded != gbDoorStatus && !gbDoorGo) {
			MovementEffects.Timing.RunCoroutine (ieMoveDoor (gbDoorStatus ? gqDoorClose : gqDoorOpen), 
				gameObject.GetInstanceID(), SZ_CrtDoor);
		}
	} 

	/// <summary>
	/// Enabling or disabling always resets the door to closed and marks it closed.
	/// </summary>
	void OnEnable() {
		gbDoorStatus 				= false;
		transform.localRotation 	= gqDoorClose;
	}

	void OnDisable(){
		gbDoorStatus 				= false;
		transform.localRotation 	= gqDoorClose;
	}

	IEnumerator<float> ieMoveDoor(Quaternion q_Dest){
		gbDoorGo = true;
		// Slerp by a fraction of the remaining angle only approaches the target, so the loop stops
		// within 4 degrees of it.
		while (Quaternion.Angle (transform.localRotation, q_Dest) > 4.0f) {
			transform.localRotation = Quaternion.Slerp (transform.localRotation, q_Dest, 
				Time.deltaTime * gfDoorAnimSpeed);
			yield return 0f;
		}
		// The status flips only on arrival, which is what stops Update from requesting the move
		// again.
		gbDoorStatus = !gbDoorStatus;
		gbDoorGo 	 = false;
		yield return 0f;
	}

	public void vSetStatus(bool b_New){
		gbFounded = b_New;
	}
}
