using UnityEngine;
public class JoysticDataTest : MonoBehaviour 
{
	public UIJoystick joystick;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnGUI()
	{
		// Draws the raw joystick data on every GUI event.
		GUILayout.Label(joystick.joystickData.ToString());
	}
}
