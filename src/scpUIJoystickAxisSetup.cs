/*
 * Copies an scpUIJoystick's horizontal and vertical values, each multiplied by its own
 * sensitivity, into two named CrossPlatformInput virtual axes every frame, so anything reading
 * those axis names gets the stick.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

public class scpUIJoystickAxisSetup : MonoBehaviour
{
    //================Public====================
    public scpUIJoystick pscJoystick;

    //================Serial====================
    public string gszlAxisNameHzt = "Horizontal";
    public string gszlAxisNameVrt = "Vertical";

    public float pfSensifityHzt = 1;
    public float pfSensifityVrt = 1;

    //================Private===================
    CrossPlatformInputManager.VirtualAxis gxAxisHzt;
    CrossPlatformInputManager.VirtualAxis gxAxisVrt;


    void Start()
    {
        // Falls back to a joystick on the same object; if none is found, an error is logged here
        // and again on every Update.
        if (!pscJoystick)
            pscJoystick = GetComponent<scpUIJoystick>();
        if (!pscJoystick)
            Debug.LogError("Can't find propper pscJoystick ", this);

        vInitInputs();
    }

    void Update()
    {
        vUpdateInputs();
    }




    void vInitInputs()
    {
        // An axis already registered under this name is reused; only a missing name gets a newly
        // created and registered axis.
        gxAxisHzt = CrossPlatformInputManager.VirtualAxisReference(gszlAxisNameHzt);
        if (gxAxisHzt == null)
        {
            gxAxisHzt = new CrossPlatformInputManager.VirtualAxis(gszlAxisNameHzt);
            CrossPlatformInputManager.RegisterVirtualAxis(gxAxisHzt);
        }

        gxAxisVrt = CrossPlatformInputManager.VirtualAxisReference(gszlAxisNameVrt);
        if (gxAxisVrt == null)
        {
            gxAxisVrt = new CrossPlatformInputManager.VirtualAxis(gszlAxisNameVrt);
            CrossPlatformInputManager.RegisterVirtualAxis(gxAxisVrt);
        }
    }

    void vUpdateInputs()
    {
        if (pscJoystick)
        {
            // Sensitivity scales the stick value: 0.5 from the stick with sensitivity 2 feeds 1.0
            // to the axis.
            gxAxisHzt.Update(pscJoystick.pfHhorizontal * pfSensifityHzt);
            gxAxisVrt.Update(pscJoystick.pfVertical * pfSensifityVrt);
        }
        else
            Debug.LogError("scpUIJoysitck was not set up popperly", this);
    }
}
