/*
 * Fires an Animator trigger named after one clip of the attached controller. Awake resolves the
 * Animator and counts the controller's clips. vRunAnimation then looks up the clip at
 * giMyAnimation, sets its wrap mode from gbLoop and sets the trigger whose hash matches the clip
 * name. The controller therefore needs trigger parameters named like its clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class scpCharAnimator : MonoBehaviour {

    [Tooltip("Animator for Character")]
    [SerializeField]
    private Animator gscAnimator = null;

    private RuntimeAnimatorController gscAController= null;

    [SerializeField]
    private int giAnimations = 0;

    [SerializeField]
    private int giMyAnimation = 0;

    [SerializeField]
    private bool gbLoop = true;

    [SerializeField]
    private float gfDelay_s = 2f;

    void Awake() {
        vSetup();
    }

	// Use this for initialization
	void Start () {
    }

    private void OnEnable()
    {
        print(name + ". Animation");
    }

    private System.Collections.IEnumerator ieRunAnimClips(float f_Delay_s, bool b_Verbose)
    {        
        for (int iCont = 0; iCont < giAnimations; iCont++)
        {
            if (b_Verbose)
            {
                Debug.Log(iCont + " : " + gscAController.animationClips[iCont].name);
            }
            int iHash = Animator.StringToHash(gscAController.animationClips[iCont].name);
            gscAnimator.SetTrigger(iHash);            
            yield return new WaitForSeconds(f_Delay_s);
        }
        yield return null;
    }


    private void vSetup()
    {
        if(gscAnimator==null)
        {
            gscAnimator = GetComponent<Animator>();
        }
        gscAController = gscAnimator.runtimeAnimatorController;
        // Without a controller, only an error is logged here; vRunAnimation's later lookup then
        // fails inside its try block.
        if(gscAController == null)
        {
            Debug.Log("ERROR no Animator controller");
        }
        else
        {
            giAnimations = gscAController.animationClips.Length;
        }
    }


    private void vListAnimations()
    {
        for (int iCont=0; iCont<giAnimations; iCont++)
        {
            Debug.Log(iCont + " : " + gscAController.animationClips[iCont].name);            
        }
    }


    public void vRunAnimation()
    {
        vRunAnimation(giMyAnimation, gbLoop);
    }

    

    private void vRunAnimation(int i_Id, bool b_Loop)
    {
        // An index outside the clip array or a missing controller throws here, and the exception
        // is only logged, so nothing plays.
        try
        {                   
            string szClip = gscAController.animationClips[i_Id].name;
            int iHash = Animator.StringToHash(szClip);

            Debug.Log(name + ": " + i_Id + " > " + szClip + ", " + iHash);

            gscAController.animationClips[i_Id].wrapMode = b_Loop ? WrapMode.Loop : WrapMode.Once;           
            gscAnimator.SetTrigger(iHash);
        }
        catch(System.Exception x)
        {
            Debug.Log(name + ": " + x.ToString());  
        }
    }


}
