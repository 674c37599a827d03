/*
 * At start, walks the serialized clip list once and sets an Animator trigger named after each
 * clip, logging each name and waiting gfDelay_s between clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class scpClipAnimator : MonoBehaviour {

    [SerializeField]
    AnimationClip[] gascAnimations = null;

    [Tooltip("Animator for Character")]
    [SerializeField]
    Animator gscAnimator = null;

    RuntimeAnimatorController gscAController = null;

    [SerializeField]
    private float gfDelay_s = 2f;

    // Use this for initialization
    void Start () {

        if (gscAnimator == null)
        {
            gscAnimator = GetComponent<Animator>();
        }

        StartCoroutine(ieRunAnimClips(gfDelay_s, true));
    }    

    private System.Collections.IEnumerator ieRunAnimClips(float f_Delay_s, bool b_Verbose)
    {
        for (int iCont = 0; iCont < gascAnimations.Length; iCont++)
        {
            if (b_Verbose)
            {
                Debug.Log(iCont + " : " + gascAnimations[iCont].name);
            }            
            // The controller needs a trigger parameter with each clip's exact name for this to
            // change state.
            gscAnimator.SetTrigger(gascAnimations[iCont].name);            
            yield return new WaitForSeconds(f_Delay_s);
        }
        yield return null;
    }
}
