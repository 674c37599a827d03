/*
 * Cycles through three modes on a timed MovementEffects loop. Each step sets one renderer's
 * texture to the entry indexed by the mode and holds it for the matching gv3Frq component, so mode
 * 2 waits gv3Frq.z.
 */
using UnityEngine;
using MovementEffects;

public class scpBkObjTS_TL : MonoBehaviour
{

    const string SZ_CrtTL = "CrTL";
   

    [SerializeField]
    Renderer gscRndr = null;   
    [SerializeField]
    Texture2D[] gacTLs;   
    [SerializeField]
    kVars.E_ModeTL geTL;

    [SerializeField]
    Vector3 gv3Frq = new Vector3(4f, 4f, 4f);

    // Use this for initialization
    void Start()
    {
        Timing.RunCoroutine(ieRunFrq(), gameObject.GetInstanceID(), SZ_CrtTL);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtTL);
    }

    public void vSetMode(kVars.E_ModeTL e_TL)
    {
        gscRndr.material.mainTexture = gacTLs[(int)e_TL];
    }

    //Running Changes
    System.Collections.Generic.IEnumerator<float> ieRunFrq()
    {
        int iPos = (int)geTL;
        while (true)
        {
            geTL = (kVars.E_ModeTL)iPos;
            vSetMode(geTL);

            float fDelay_s = gv3Frq[iPos];
            yield return Timing.WaitForSeconds(fDelay_s);

            // After mode 2 the loop returns to mode 0, so gacTLs needs at least three entries.
            iPos = (iPos + 1) % 3;
        }
    }


}
