/*
 * Feeds a UIJoystick's horizontal and vertical values into two named CrossPlatformInput virtual
 * axes every frame, each scaled by its own sensitivity, so code reading those axis names sees the
 * on-screen stick.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

public class UIJoystickAxisSetup : MonoBehaviour
{
    public string horizontalAxisName = "Horizontal";
    public string verticalAxisName = "Vertical";

    public float horizontalSensifity = 1;
    public float verticalSensifity = 1;

    public UIJoystick joystick;

    CrossPlatformInputManager.VirtualAxis horizontalAxis;
    CrossPlatformInputManager.VirtualAxis verticalAxis;


    void Start()
    {
        // Falls back to a UIJoystick on the same object; if none is found an error is logged but
        // setup still continues.
        if (!joystick)
            joystick = GetComponent<UIJoystick>();
        if (!joystick)
            Debug.LogError("Can't find propper joystick ", this);

        InitInputs();
    }

    void Update()
    {
        UpdateInputs();
    }

    void InitInputs()
    {
        // An axis already registered under this name is reused; only a missing one is created and
        // registered here.
        horizontalAxis = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName);
        if (horizontalAxis == null)
        {
            horizontalAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(horizontalAxis);
        }

        verticalAxis = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName);
        if (verticalAxis == null)
        {
            verticalAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(verticalAxis);
        }
    }

    void UpdateInputs()
    {
        if (joystick)
        {
            horizontalAxis.Update(joystick.horizontal * horizontalSensifity);
            verticalAxis.Update(joystick.vertical * verticalSensifity);
        }
        else
            Debug.LogError("UIJoysitck was not set up popperly", this);
    }
}
