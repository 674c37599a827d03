using UnityEngine;
public class TurretControl : MonoBehaviour 
{
	public UIJoystick joystick;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 dir = new Vector3(joystick.horizontal, 0, joystick.vertical);

		// Below 0.1 no look direction is built from a near-zero vector.
		if (dir.magnitude > 0.1f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
		else
		{
			// Eases 10% per frame back to the parent's rotation, so the return speed depends on
			// frame rate.
			transform.rotation = Quaternion.Lerp(transform.rotation, transform.parent.rotation, 0.1f);
		}
	}
}
