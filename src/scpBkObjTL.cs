/*
 * Cycles through three modes on a timed MovementEffects loop. The renderer whose index equals the
 * current mode gets its on texture, and the others get their off textures. Each mode is held for
 * its matching component of gv3Frq.
 */
using UnityEngine;
using MovementEffects;

public class scpBkObjTL : MonoBehaviour {

    const string SZ_CrtTL = "CrTL";

    [SerializeField]
    Renderer[] gascRndrs = null;   
    [SerializeField]    
    Texture2D[] gacOn = null;
    [SerializeField]
    Texture2D[] gacOff = null;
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
        for (int iCont = 0; iCont < gascRndrs.Length; iCont++)
        {            
            // The on and off arrays must be at least as long as the renderer array.
            gascRndrs[iCont].material.mainTexture = (e_TL == (kVars.E_ModeTL)iCont) ? gacOn[iCont] : gacOff[iCont];
        }
    }

    //Running Changes
    System.Collections.Generic.IEnumerator<float> ieRunFrq() {              
        int iPos = (int)geTL;
        while (true) {
            geTL = (kVars.E_ModeTL)iPos;
            vSetMode(geTL);

            float fDelay_s = gv3Frq[iPos];            
            yield return Timing.WaitForSeconds(fDelay_s);

            // Example: starting at mode 1, the loop shows 1, waits gv3Frq.y, then shows 2, then 0,
            // and repeats.
            iPos = (iPos + 1) % 3;
        }
    }    

}
