/*
 * Reduced collision component for a car: a physics contact with a car-body-tagged object registers
 * a collision with kVars and logs both names, the trigger callback takes no action, and vSetParams
 * switches the attached physics setup.
 */
using UnityEngine;

[RequireComponent ( typeof(Rigidbody))]
public class scpCarColls : MonoBehaviour {

    [SerializeField] private bool gbIsKinematic;
    [SerializeField] private bool gbDetectColls;
    [SerializeField] private bool gbUseGravity;
    [SerializeField] private bool gbIstrigger;

    void OnTriggerEnter( Collider x_Other ) {

        GameObject go = x_Other.gameObject;

        if( go.tag == kVars.SZ_tgBody ){							// car collision
        }
    }

    void OnCollisionEnter( Collision x_Col ) {

        GameObject go = x_Col.gameObject;

        if( go.tag == kVars.SZ_tgBody ){      // car collision
            kVars.vSetCollision(); 
            Debug.Log("Collision: " + name + " : " + x_Col.gameObject.name);
        }
    }


    /// <summary>
    /// The fields only record the last values passed; Rigidbody and BoxCollider are each changed
    /// only when present, so a missing one is skipped.
    /// </summary>
    public void vSetParams( bool b_IsKinematic, bool b_DetectColls, bool b_UseGravity, bool b_Istrigger){

        gbIsKinematic = b_IsKinematic;
        gbDetectColls = b_DetectColls;
        gbUseGravity = b_UseGravity;
        gbIstrigger = b_Istrigger;

        //Rigidbody
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if( rb != null ){
            rb.detectCollisions = gbDetectColls;
            rb.isKinematic = gbIsKinematic;
            rb.useGravity = gbUseGravity;
        }
        
        //BoxCollider
        BoxCollider bx = gameObject.GetComponent<BoxCollider>();
        if( bx != null ){
            bx.isTrigger = gbIstrigger;
        }
    }
}
