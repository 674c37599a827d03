/*
 * Handles a car body's trigger and physics contacts. A trigger from another car body makes both
 * cars' bodies solid, gravity-affected colliders and disables both followers; a trigger from an
 * object-tagged collider switches that object's character collider the same way. Either trigger
 * case reports the incident, starts the camera orbit, zeroes the car's delta speed, disables the
 * other's joystick controller and ends the race. A physics contact with another car body dents the
 * other collider's mesh.
 */
using UnityEngine;

[RequireComponent ( typeof(BoxCollider))]
[RequireComponent ( typeof(Rigidbody))]
public class scpCarCollisions : MonoBehaviour {

    [SerializeField] private kCarValues gkCarVals;                     // Car initial vals script

    [SerializeField] private bool gbIsKinematic;
    [SerializeField] private bool gbDetectColls;
    [SerializeField] private bool gbUseGravity;
    [SerializeField] private bool gbIstrigger;

    void Start() {

        // The Inspector value wins; otherwise the kCarValues on this object or a parent is used,
        // whose pfDeltaSpeed_ms the trigger zeroes and the dent uses as a radius.
        if( gkCarVals == null ){
            gkCarVals = GetComponentInParent<kCarValues>();
        }
    }

    void OnTriggerEnter( Collider x_Collider ) {

        GameObject go = x_Collider.gameObject;
        bool b_Ev = false;

        if( go.tag == kVars.SZ_tgBody ){							// car collision
            
            b_Ev = true;

            Debug.Log("Collision Trigger: " + name + " : " + go.name);
            Singleton<scpSetSound>.Instance.vSpeak( scpSetSound.E_Sounds.eCarChrash, transform.position );
            kVars.vSetCollision(); 

            // Not kinematic, detecting collisions, using gravity and not a trigger, so the body
            // falls and collides as a solid.
            vSetParams( false, true, true, false);

            // the other
            scpCarCollisions csc = go.GetComponentInChildren<scpCarCollisions>();
            if( csc != null ){
                csc.vSetParams( false, true, true, false);
            }

            // Disabling the followers on both cars stops their Update, so the route no longer
            // moves them.
            ElroTor.scnDmpFctFllwr csd = gameObject.GetComponentInParent<ElroTor.scnDmpFctFllwr>();
            if(csd != null ){
                csd.enabled = false;
            }
            
            csd = go.GetComponentInParent<ElroTor.scnDmpFctFllwr>();
            if(csd != null ){
                csd.enabled = false;
            }
        }
        else if( go.tag == kVars.SZ_tgObject ){							// object collision
            b_Ev = true;
            Debug.Log("Collision Trigger: " + name + " : " + go.name);
            Singleton<scpSetSound>.Instance.vSpeak( scpSetSound.E_Sounds.eCarChrash, transform.position );
            kVars.vSetCollision(); 

            // the other
            scpCharCollisions csc = go.GetComponent<scpCharCollisions>();
            if( csc != null ){
                csc.vSetParams( false, true, true, false);
            }
        }

        if(b_Ev ){
            // Needs the other collider to have a parent transform, whose tag is passed with the
            // incident.
            kVars.vSetIncident( kVars.E_TrfIncident.eCollision, true, x_Collider.transform.parent.tag );

            Singleton<scpCamRotateAround>.Instance.vRotateAround( transform );      // activate camera rotation around

            gkCarVals.pfDeltaSpeed_ms = 0f;       // stop car

            // The joystick controller is looked up on the other collider's parent, so that car
            // stops responding.
            scpWPCarJoystickCtrl csw = x_Collider.transform.parent.GetComponent<scpWPCarJoystickCtrl>();
            if( csw != null ){
                csw.pbActive = false;
            }

            kVars.vEndRace(kVars.E_EndGame.eGarage);
        }
    }

    void OnCollisionEnter( Collision x_Col ) {

        GameObject go = x_Col.gameObject;

        if( go.tag == kVars.SZ_tgBody ){      // car collision
            kVars.vSetCollision(); 
            Debug.Log("Collision: " + transform.parent.name + " : " + x_Col.transform.parent.name);
            vCarCrash( x_Col );
        }
    }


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


    /// <summary>
    /// Dents the other collider's mesh: vertices within f_Deformability of the contact point, in
    /// mesh space, move along the negated contact normal by 1 minus distance over that radius; e.g.
    /// radius 10 and a vertex 4 away moves 0.6 units, and a radius of 0 moves nothing.
    /// </summary>
    void vCarCrash( Collision x_Col ){      // disfigure mesh

        MeshFilter mf = x_Col.collider.GetComponent<MeshFilter>();
        if( mf == null ) return;                // no mesh to dent
        Mesh mesh = mf.mesh;
        Vector3[] vertices = mesh.vertices;
        Vector3 v3RelativePoint = mf.transform.InverseTransformPoint(x_Col.contacts[0].point);
        float  f_Deformability = gkCarVals == null ? 100f : gkCarVals.pfDeltaSpeed_ms; 

        Vector3 v3Normal = mf.transform.InverseTransformDirection(-x_Col.contacts[0].normal);

        for( int i = 0; i < vertices.Length; i++ ){

            Vector3 v3RelativeVertex = vertices[i] - v3RelativePoint;

            if( v3RelativeVertex.magnitude < f_Deformability ){
                float f_DmgDistanceFactor = 1-v3RelativeVertex.magnitude/f_Deformability;

                Vector3 v3Displacemnt = v3Normal * f_DmgDistanceFactor;
                vertices[i] += v3Displacemnt;
            }
        }

        // Writing back to the mesh instance returned by MeshFilter.mesh affects only the hit car,
        // not the shared asset.
        mesh.vertices = vertices;
        mesh.RecalculateBounds();
    }
}
