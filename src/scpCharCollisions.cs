/*
 * Reacts to contact with objects tagged kVars.SZ_tgBody. A trigger contact turns both cars into
 * free physics bodies and stops their path followers. It then reports the incident, turns the
 * camera around this car and ends the race. A solid contact records the collision and dents this
 * object's mesh. vSetParams is the single place where the Rigidbody and BoxCollider flags are
 * applied, and Start pushes the inspector values through it.
 */
using UnityEngine;
using ElroTor;

[RequireComponent( typeof( BoxCollider ) )]
[RequireComponent( typeof( Rigidbody ) )]
public class scpCharCollisions : MonoBehaviour
{
    [SerializeField] private bool gbIsKinematic; 
    [SerializeField] private bool gbDetectColls; 
    [SerializeField] private bool gbUseGravity; 
    [SerializeField] private bool gbIstrigger;  

    private void Start() 
    {
        vSetParams( gbIsKinematic, gbDetectColls, gbUseGravity, gbIstrigger );
    }

    private void OnTriggerEnter( Collider x_Collider ) 
    {
        GameObject oOther = x_Collider.gameObject;
        bool bCollCar = false;
        // Only body-tagged objects count; any other trigger leaves bCollCar false and does
        // nothing.
        if( oOther.tag == kVars.SZ_tgBody ) 
        { // collision
            bCollCar = true;
            Debug.Log("Collision Trigger: " + name + " : " + oOther.name );
            Singleton<scpSetSound>.Instance.vSpeak( scpSetSound.E_Sounds.eCarChrash, transform.position );

            kVars.vSetCollision();

            // Makes this a non-kinematic body with gravity and a solid collider, so it can fall
            // and bounce after the crash.
            vSetParams( false, true, true, false );

            // car collision
            scpCarCollisions scCarColls = oOther.GetComponentInChildren<scpCarCollisions>();
            // The other car gets the same physics flags when it has a scpCarCollisions among its
            // children.
            if( scCarColls != null )
            {
                scCarColls.vSetParams( false, true, true, false );
            }

            // walkerFollowers
            scnDmpFctFllwr ptScnDmpFctFllwr = this.gameObject.GetComponentInParent<scnDmpFctFllwr>();
            if( ptScnDmpFctFllwr != null )
            {
                ptScnDmpFctFllwr.enabled = false;
            }

            ptScnDmpFctFllwr = oOther.GetComponentInParent<scnDmpFctFllwr>();
            if( ptScnDmpFctFllwr != null )
            {
                ptScnDmpFctFllwr.enabled = false;
            }

            vSetParams( false, true, true, false );
        }
        // incident
        if( bCollCar )
        {
            // Reads the tag of the other collider's parent, so that collider must have a parent
            // transform.
            kVars.vSetIncident( kVars.E_TrfIncident.eCollision, true, x_Collider.transform.parent.tag );

            Singleton<scpCamRotateAround>.Instance.vRotateAround( transform );

            // Switches off the player controller when the other object's parent carries one.
            scpWPCarJoystickCtrl scWPPCJCtrl = x_Collider.transform.parent.GetComponent<scpWPCarJoystickCtrl>();
            if( scWPPCJCtrl != null ) 
            {
                scWPPCJCtrl.pbActive = false;
            }
            // end Race
            kVars.vEndRace( kVars.E_EndGame.eGarage );
        }
    }

    private void OnCollisionEnter( Collision x_Col ) 
    {
        GameObject oOther = x_Col.gameObject;
        if( oOther.tag == kVars.SZ_tgBody ) 
        { // collision
            kVars.vSetCollision();

            Debug.Log("Collision: " + transform.parent.name + " : " + x_Col.transform.parent.name );
            vCharCrash( x_Col );
        }
    }

    /// <summary>
    /// Stores the four flags, then applies them to whichever of the Rigidbody and BoxCollider is
    /// present.
    /// </summary>
    public void vSetParams( bool b_IsKinematic, bool b_DetectColls, bool b_UseGravity, bool b_Istrigger ) 
    { 
        gbIsKinematic = b_IsKinematic; gbDetectColls = b_DetectColls; gbUseGravity = b_UseGravity; gbIstrigger = b_Istrigger;
        Rigidbody rB = gameObject.GetComponent< Rigidbody >();
        if( rB != null ) 
        { rB.detectCollisions = gbDetectColls; rB.isKinematic = gbIsKinematic; rB.useGravity = gbUseGravity; }

        BoxCollider boxColl = gameObject.GetComponent< BoxCollider >();
        if ( boxColl != null ) 
        { boxColl.isTrigger = gbIstrigger; }
    }

    /// <summary>
    /// Dents the mesh. Every vertex within fDeformability local units of the first contact point
    /// moves along the inverted contact normal, and it moves less the farther away it lies. A
    /// vertex 25 units away moves 0.75 of the unit direction, and one 100 or more units away stays
    /// put. Requires a MeshFilter on this object.
    /// </summary>
    private void vCharCrash( Collision x_Col ) 
    {
        MeshFilter mF = GetComponent<MeshFilter>();
        Mesh ms = mF.mesh;
        Vector3[] v3Verts = ms.vertices;

        // Point of contact relative
        Vector3 v3PtCol = transform.InverseTransformPoint( x_Col.contacts[ 0 ].point );

        // Magnitude of force determines how much to multiply change by.
        float fDeformability = 100;

        // Direction of force.  This has to be inverted because transformation matrices are collision geometry relative, not force relative.
        Vector3 v3Dir = transform.InverseTransformDirection( -x_Col.contacts[ 0 ].normal );
        for( int i=0; i<v3Verts.Length; i++ ) 
        {
            Vector3 v3Rel = v3Verts[i] - v3PtCol;
            if( v3Rel.magnitude < fDeformability ) 
            {
            // The bigger the distance from collision, the less the movement.
            float fDist = 1 - ( v3Rel.magnitude / fDeformability );
            Vector3 v3Move = v3Dir  *fDist;
            v3Verts[ i ] += v3Move;
            }
        }

        // Writing the array back applies the change, and the bounds are recomputed to fit the new
        // shape.
        ms.vertices = v3Verts;
        ms.RecalculateBounds();
    }
}
