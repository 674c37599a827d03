using UnityEngine;
using UnityEngine.UI;

public class scpSlFactor : MonoBehaviour
{
    [SerializeField]
    scpShChangeCW gscCWController;
    [SerializeField]
    Slider guislFactCW;
    [SerializeField]
    Vector3 gv3Values = Vector3.zero;
 //----------------------------------------------------------------------------  #Monos

    void Start()
    {
        guislFactCW.value = 0;
    }

    void Update()
    {

        // gv3Values.y holds the last value pushed, so the controller is written only when the
        // slider changes.
        if(guislFactCW.value != gv3Values.y)
        {
            gscCWController.pfCurve = guislFactCW.value;
            gv3Values.y = guislFactCW.value;
        }
    }
 //----------------------------------------------------------------------------  #External

    public void vSetCrvFactor(float f_CAngle)
    { guislFactCW.value = f_CAngle; }

    /// <summary>
    /// x is the minimum, y the current value and z the maximum; the slider clamps the value to the
    /// limits set at the time it is assigned. The value is pushed to the controller here, as Update
    /// sees it equal to gv3Values.y.
    /// </summary>
    public void vSetCrvFactorLimits(Vector3 v3_Limits)
    {
        gv3Values = v3_Limits;
        guislFactCW.minValue = gv3Values.x;
        guislFactCW.value = gv3Values.y;
        guislFactCW.maxValue = gv3Values.z;
        gscCWController.pfCurve = guislFactCW.value;
    }
}
