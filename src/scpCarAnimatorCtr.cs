using UnityEngine;

//=====================================================================================
public class scpCarAnimatorCtr : MonoBehaviour {

	[SerializeField] private bool gbAnimBody;
	[SerializeField] private Animator gscAnimBody;
	[SerializeField] private Animator [] gascAnimWheels;
    [SerializeField] private float gfWheelSpeed = 1f;

	void Start() {
		vSetAnimatorBody( gbAnimBody );
		vSetAnimatorWheels( 0f );
	}

    void Update(){
        // Runs every frame with the last speed set, so the driver's wheel state holds.
        vSetAnimatorWheels( gfWheelSpeed );
    }


	private void vSetAnimatorBody(bool b_Mode) {
		gscAnimBody.enabled = b_Mode;
	}

	public void vSetAnimatorWheels(float f_Speed ){    // Wheels animation
		gfWheelSpeed = f_Speed;
		foreach( Animator a in gascAnimWheels ){
			// Disabling the Animator freezes the wheel pose rather than resetting it.
			a.enabled = Mathf.Abs( f_Speed ) > 0.01f;
		}
	}

}
