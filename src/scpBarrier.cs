/*
 * Moves a barrier transform between two stored local poses, one per E_BrState, indexed by the
 * enum's int value (0 closed, 1 open), so each pose array needs at least two entries. vSetState
 * snaps to the current state's pose, switches state and arms vMove. Update then steps toward the
 * new pose until gtDelay_s seconds have passed. Start asks for eOpen, so with the default eClose
 * the barrier opens once on load.
 */
using UnityEngine;

public class scpBarrier : MonoBehaviour {
	public enum E_BrState : int {
		eClose = 0,
		eOpen,
	}

	[SerializeField]
	E_BrState	geState = E_BrState.eClose;

	[SerializeField]
	Transform 	gtBarrier = null;

	[Header("Barriers")]
	[SerializeField]
	Vector3[]	gav3BarsPos;
	[SerializeField]
	Vector3[]	gav3BarsRot;

	/// <summary>
	/// Length of a move in seconds; vMove stops here even if the pose was not reached.
	/// </summary>
	[SerializeField]
	float gtDelay_s = 2.0f;
	[SerializeField]
	bool gbEnded = true;
	/// <summary>
	/// Units per second for position; rotation uses 100 times this in degrees, so 0.1 gives 0.1
	/// units/s and 10 deg/s.
	/// </summary>
	[SerializeField]
	float gfSpeed = 0.1f;

	int 	giTo;
	float 	gfDeltaT_s;


	// Use this for initialization
	void Start () {
		gfDeltaT_s = 0.0f;
		gbEnded    = true;

		vSetState (E_BrState.eOpen);
	}
	
	// Update is called once per frame
	void Update () {
		if(!gbEnded) {
			vMove ();
		}
	}

	void vSetState(E_BrState e_New){
		if(e_New == geState) {
			return;
		}

		// Starts each move from the stored pose of the state being left, not from wherever the
		// transform is.
		gtBarrier.localPosition = gav3BarsPos[(int)geState];
		gtBarrier.localRotation = Quaternion.Euler(gav3BarsRot[(int)geState]);

		giTo 	 = (int)e_New;
		geState  = e_New;
		gfDeltaT_s = 0.0f;

		Debug.Log (name + " / " + gav3BarsRot[(int)geState]);
		gbEnded  = false;
	}

	void vMove(){
		gfDeltaT_s = gfDeltaT_s + Time.deltaTime;

		// Time bound, not distance bound.
		if (gfDeltaT_s >= gtDelay_s) {
			gbEnded = true;
		} else {
			gtBarrier.localPosition = Vector3.MoveTowards (gtBarrier.localPosition, 
				gav3BarsPos[(int)geState], gfSpeed * Time.deltaTime);

			gtBarrier.localRotation = Quaternion.RotateTowards (gtBarrier.localRotation, 
				Quaternion.Euler(gav3BarsRot[(int)geState]), 100.0f * gfSpeed * Time.deltaTime);
		}
	}

	void vGetValues(){
		// Stores the world pose into the closed slot (index 0).
		gav3BarsPos[0] = gtBarrier.position;
		gav3BarsRot[0] = gtBarrier.rotation.eulerAngles;
	}
}
