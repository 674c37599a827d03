using UnityEngine;
public class TestObjectForControl : MonoBehaviour 
{
	public UIJoystick Joystick;

	public float speed = 5f;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Stick axes map to the XZ plane; Y never changes.
		Vector3 dir = new Vector3(Joystick.horizontal, 0, Joystick.vertical);
		transform.position += dir * speed * Time.deltaTime;
		// Facing is kept near the centre, where the direction is too small to normalise reliably.
		if (dir.magnitude > 0.1f)
		{
			transform.forward = dir.normalized;
		}
	}
}
