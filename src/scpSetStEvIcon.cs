/*
 * Shows an event icon and a three-digit id on the HUD. Choosing an icon either hides the image or
 * shows it with a sprite picked by enum value, and then restarts a colour cycle that runs until
 * the next call replaces it. Errors in either setter are logged with the object's name instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

public class scpSetStEvIcon : Singleton<scpSetStEvIcon>
{
    const string SZ_CrIcBlinking = "CrIcBlinking";
    protected static scpSetStEvIcon gscCurrent;
protected static scpSetStEvIcon pscCurrent {
get
   {
       if (gscCurrent == null)
           Debug.Log("scpSetStEvIcon no loaded!!!");
       return gscCurrent;
   }
}

    [SerializeField]
    Image guiimImage;
    [SerializeField]
    Text guitxStEvId;
    [SerializeField]
    Sprite[] gaxIcons;
    [SerializeField]
    Color[] gacColor;
    [SerializeField] [Range(1, 5)]
    float gfBlinking = 2;
    
    public void vSetIcon(kVars.E_StEvType e_Type)
    {
        try
        {
            if (e_Type == kVars.E_StEvType.eNone)
            {
                kVars.vSetActive(guiimImage.transform, false);
                return;
            }
            kVars.vSetActive(guiimImage.transform, true);

            // The enum value is clamped into the sprite array, so any value past the end reuses
            // the last sprite.
            int iCont = Mathf.Clamp((int)(e_Type), 0, gaxIcons.Length - 1);
            guiimImage.sprite = gaxIcons[iCont];

            vStartBlinking();
        }
        catch (Exception Ex)
        { Debug.Log(name + ": " + Ex); }
    }

    public void vSetStEvId(int i_Id)
    {
        try
        {
            // An id of 7 is shown as 007.
            guitxStEvId.text = i_Id.ToString("000");
        }
        catch (Exception Ex)
        { Debug.Log(name + ": " + Ex); }
    }
    
    void vStartBlinking()
    {
        // Stopping the tagged coroutine first keeps only one colour cycle running.
        Timing.KillCoroutines(SZ_CrIcBlinking);
        Timing.RunCoroutine(ieIconBlinking(gfBlinking), gameObject.GetInstanceID(), SZ_CrIcBlinking);
    }

    IEnumerator<float> ieIconBlinking(float f_Delay_s)
    {
        int iColor = 0;

        while (true)
        {
            guiimImage.color = gacColor[iColor];
            yield return Timing.WaitForSeconds(f_Delay_s);

            // Wraps to the first colour after the last, so the cycle has no end of its own.
            iColor = (iColor + 1) % gacColor.Length;
        }
    }
}
