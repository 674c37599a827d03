/*
 * Animates and removes UI elements assigned in the inspector. Two seconds after Start, a Timing
 * coroutine enlarges every listed RectTransform giNIters times, waiting gfDelay_s before each
 * step, and then destroys those elements' GameObjects.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Control image clone for destroy
/// </summary>
public class scpAutoDestroyImg : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] gauirtElements; // Must be selected at inspector
    [SerializeField]
    private float gfSizeCfte = 1.2f;
    [SerializeField]
    private int giNIters = 3;
    [SerializeField]
    private float gfDelay_s = 0.2f; // Tiempo entre iteraciones (segundos)

    // Image sizes increase
    void Start()
    {
        // Invoke looks up the method by its name, so renaming vStart requires changing this
        // string.
        Invoke("vStart", 2.0f);
    }
    void vStart()
    {
        Timing.RunCoroutine(ieAutoDestroy(gfSizeCfte, gfDelay_s, giNIters));
    }
    System.Collections.Generic.IEnumerator<float> ieAutoDestroy(float f_Cfte, float f_Delay_s, int i_Iters)
    {
        int iIter = 0;
        while(iIter < i_Iters)
        {
            iIter++;
            yield return Timing.WaitForSeconds(f_Delay_s);
            for (int i = 0; i < gauirtElements.Length; i++)
            {
                Vector2 sizeDelta = gauirtElements[i].sizeDelta;
                // Scales by (1 + f_Cfte), so 1.2 gives 2.2x per step; three steps give about
                // 10.65x, and a 100-wide element ends near 1065.
                sizeDelta = sizeDelta * (1 + f_Cfte);
                gauirtElements[i].sizeDelta = sizeDelta;
            }
            
        }
        // Only the listed elements are destroyed; this component's own GameObject remains.
        for (int i = 0; i < gauirtElements.Length; i++)
        {
            Destroy(gauirtElements[i].gameObject, 0.0f);
        }
    }
}
