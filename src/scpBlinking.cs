/*
 * Flashes a set of objects on and off a fixed number of times when the component starts, then
 * leaves every object in one chosen visibility state.
 */
using UnityEngine;

using MovementEffects;

public class scpBlinking : MonoBehaviour
{
    const string sz_CrBlinking = "CrBlinking";

    [SerializeField]
	Transform[] gatObjs;
    [SerializeField]
    bool gbVisible;
    [SerializeField]
    float gfDelay_s = 1;
    [SerializeField] [Range(1,30)]
    int giNum = 3;
 //----------------------------------------------------------------------------  #Monos

    void Start() {
        vShake();
    }
 //----------------------------------------------------------------------------  #Looks

    public void vShake()
    { Timing.RunCoroutine(ieShake(gfDelay_s, giNum), gameObject.GetInstanceID(), sz_CrBlinking); }

    System.Collections.Generic.IEnumerator<float> ieShake(float f_Delay_s, int i_Num)
    {

        for(int iCont = 0; iCont < i_Num; iCont++)
        {
            // Each pass sets all objects from kVars.bIsPar of the counter and then waits, so with
            // giNum 3 and a 1 s delay the flashing lasts 3 s.
            vSetVisible(kVars.bIsPar(iCont));
            yield return Timing.WaitForSeconds(f_Delay_s);
        }

        // The final state comes from gbVisible, whatever the last pass showed.
        vSetVisible(gbVisible);
    }

    void vSetVisible(bool b_Vis)
    {

        for (int iNg = 0; iNg < gatObjs.Length; iNg++)
            kVars.vSetActive(gatObjs[iNg], b_Vis);
    }
}
