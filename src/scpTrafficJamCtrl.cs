/*
 * Waits ten seconds, collects every non-player follower car and points a second camera at one of
 * them. It then polls the cars at a fixed interval to flag a traffic jam. A jam is reported only
 * after the platoon has started moving, and each jam also caps the current level's coin count at
 * zero.
 */
using ElroTor;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using MovementEffects;

public class scpTrafficJamCtrl : MonoBehaviour
{
    [SerializeField]
    Image guiimLED;
    [SerializeField]
    scpSmoothLookAt gsc2ndCam;
    [SerializeField]
    bool gbPlatoonStarted;
    [SerializeField]
    float gfFrq_s = .5f;
 //----------------------------------------------------------------------------  #Monos

    void Start()
    {
        kVars.vSetActive(guiimLED.transform, true);
        // The LED stays lit during the delay, and the shared car list is not built until this call
        // fires.
        Invoke("vStartControl", 10);
    }

    void Update()
    {
    }
 //----------------------------------------------------------------------------  #Looks

    void vStartControl()
    {
        kVars.plkCarValues = new List<kCarValues>();

        scnDmpFctFllwr[] axCaveFL = FindObjectsOfType<scnDmpFctFllwr>();
        for (int iC=0; iC < axCaveFL.Length; iC++)
        {
            if (axCaveFL[iC].tag != kVars.SZ_Player)
            {
                kCarValues kCar = axCaveFL[iC].GetComponent<kCarValues>();
                kVars.plkCarValues.Add(kCar);
            }
        }

        // The camera follows the car whose serial equals the count minus two, so with five cars
        // that is serial 3.
        int iPlatoon = kVars.plkCarValues.Count -2;
        for (int iCar = 0; iCar < kVars.plkCarValues.Count; iCar++)
        {
            if (kVars.plkCarValues[iCar].piSerial == iPlatoon)
            { gsc2ndCam.vSetTarget(kVars.plkCarValues[iCar].transform); break; }
        }

        kVars.vSetActive(guiimLED.transform, false);

        Timing.RunCoroutine(ieCheckTraffic(gfFrq_s));
    }
 //----------------------------------------------------------------------------  #Private

    IEnumerator<float> ieCheckTraffic(float f_Delay_s)
    {
        while (true)
        {
            bool bTJ = false;

            for (int iCar = 0; iCar < kVars.plkCarValues.Count; iCar++)
            {                
                if(!gbPlatoonStarted)
                {
                    // Before the start, only the last car in the list is checked; once it moves,
                    // jam checks begin on the next poll.
                    if(iCar == (kVars.plkCarValues.Count-1) && kVars.plkCarValues[iCar].pfDeltaSpeed_ms > 0)
                    { gbPlatoonStarted = true; }
                }
                else if(kVars.plkCarValues[iCar].pfDeltaSpeed_ms <= 0)
                {
                    bTJ = true;

                    // Mathf.Min with 0 leaves a negative count as it is and turns any positive
                    // count into 0.
                    kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins =
                        Mathf.Min(0, kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins);
                    
                    break;
                }
            }

            // Sent on every poll, so the incident clears as soon as no car is stopped.
            kVars.vSetIncident(kVars.E_TrfIncident.eTrfJam, bTJ, string.Empty);

            yield return Timing.WaitForSeconds(f_Delay_s);
        }
    }
}
