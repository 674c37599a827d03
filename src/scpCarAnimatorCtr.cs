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
        // Runs every frame, so it replaces the follower's speed-based wheel state set earlier,
        // whenever gfWheelSpeed is above 0.01.
        vSetAnimatorWheels( gfWheelSpeed );
    }


	private void vSetAnimatorBody(bool b_Mode) {
		gscAnimBody.enabled = b_Mode;
	}

	public void vSetAnimatorWheels(float f_Speed ){    // Wheels animation
		foreach( Animator a in gascAnimWheels ){
			// Disabling the Animator freezes the wheel pose rather than resetting it.
			a.enabled = Mathf.Abs( f_Speed ) > 0.01f;
		}
	}

}
