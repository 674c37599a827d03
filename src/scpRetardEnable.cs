//--- using ---
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

/// <summary>
/// Hides the listed transforms on Awake, then on a fixed tick turns each one on once elapsed time
/// passes its own delay.
/// </summary>
public class scpRetardEnable : MonoBehaviour
{
    private const string SZ_CrRtEnable = "CrRtEnable";

    [SerializeField] private Transform[] gatObjs;
    private int giNObjs;
    /// <summary>
    /// Must have one delay per entry in gatObjs, otherwise gbOk stays false and Start runs nothing.
    /// </summary>
    [SerializeField] private float[] gafObjDelay_s;
    private bool gbOk;
    [SerializeField] [Range(0.1f, 10f)]
    private float gfFrq = 1;
    /// <summary>
    /// Holds the largest delay found in vShowObjs; the coroutine then stretches it.
    /// </summary>
    private float gfDelayMax = float.MinValue;

    //---
    private void Awake()
    {
        vShowObjs(false);
    }
    //---
    private void Start()
    {
        // The coroutine is tagged with this object's instance ID and a fixed tag.
        if(gbOk) Timing.RunCoroutine(ieShowObjs(gfFrq), gameObject.GetInstanceID(), SZ_CrRtEnable);
    }
    //---
    private IEnumerator<float> ieShowObjs(float f_Delay_s)
    {
        float fTime = 0;
        // Adds two ticks past the largest delay; with delays 0 and 1.5 and a 1 s tick, ticks at 0,
        // 1, 2 and 3 run and the loop stops at 4.
        gfDelayMax += 2 * f_Delay_s;
        while (fTime < gfDelayMax)
        {
            yield return Timing.WaitForSeconds(f_Delay_s);
            for(int i = 0; i < giNObjs; i++)
            {
                // The strict comparison means a 0 delay first shows on the second tick, when fTime
                // is 1 in that example.
                bool bFlState = gafObjDelay_s[i] < fTime;
                kVars.vSetActive(gatObjs[i], bFlState);
            }
            fTime += f_Delay_s;
        }
    }
    //---
    private void vShowObjs(bool b_Mode)
    {
        giNObjs = gatObjs.Length;
        gbOk = (giNObjs == gafObjDelay_s.Length);
        if (gbOk)
        {
            gfDelayMax = float.MinValue;
            for(int i = 0; i < giNObjs; i++)
            {
                kVars.vSetActive(gatObjs[i], b_Mode);
                gfDelayMax = Mathf.Max(gfDelayMax, gafObjDelay_s[i]);
            }
        }
        else
        {
            Debug.Log(name + " ERROR: " + giNObjs);
        }
    }
}
