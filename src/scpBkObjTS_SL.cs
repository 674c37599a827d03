/*
 * Shows one of five textures on a renderer according to a kVars.E_TS_SL value, set from the
 * inspector at start or later by enum or integer.
 */
using UnityEngine;
using MovementEffects;

public class scpBkObjTS_SL : MonoBehaviour
{

    [SerializeField]
    Renderer gscRndr = null;
    [SerializeField]
    Texture2D[] gatxSLs = null;

    [SerializeField]
    kVars.E_TS_SL geSL;


    // Use this for initialization
    void Start()
    {
        vSetSpeed(geSL);
    }

    // Update is called once per frame
    void Update()
    {
    }    

    public void vSetSpeed(kVars.E_TS_SL e_SL)
    {
        geSL = e_SL;

        int iId = 0;
        // e100, e80, e60 and e40 take textures 0 to 3, and any other value takes texture 4, so
        // gatxSLs needs five entries.
        switch (e_SL)
        {
            case kVars.E_TS_SL.e100:
                iId = 0;
                break;

            case kVars.E_TS_SL.e80:
                iId = 1;
                break;

            case kVars.E_TS_SL.e60:
                iId = 2;
                break;

            case kVars.E_TS_SL.e40:
                iId = 3;
                break;

            default:
                iId = 4;
                break;
        }
        gscRndr.material.mainTexture = gatxSLs[iId];
    }

    public void vSetSpeed(int i_Speed)
    {
        // An integer that matches no defined enum value is only logged, and the texture stays as
        // it was.
        if (System.Enum.IsDefined(typeof(kVars.E_TS_SL), i_Speed))
        {
            vSetSpeed((kVars.E_TS_SL)i_Speed);
        }
        else
        { 

            Debug.Log("Error: " + name + " : " + i_Speed);
        }
    }
}
