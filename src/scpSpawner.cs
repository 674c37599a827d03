/*
 * Builds a line of cars behind the player car on a scpWPRoute. vStart stores the count and spacing
 * and schedules vStartSpawn after a delay, which in turn calls vCreateObjs. The leader is placed
 * far enough along the route to leave room for everyone. Each new car goes one spacing further
 * back and follows the end point of the car ahead, with an optional spring prefab drawn between
 * them. Afterwards every scpCarColls in the scene gets the same collision flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ElroTor;

public class scpSpawner : MonoBehaviour
{
  [SerializeField] private int giLane = 0;
  [SerializeField] private Transform gtTarget = null;
  [SerializeField] private Transform gtHolderObjs = null;
  [SerializeField] private GameObject goPrefabObj = null;
  [SerializeField] private Transform gtHolderSpr = null;
  [SerializeField] private GameObject goPrefabSpr = null;
  [SerializeField] private Vector3 gv3Translate = Vector3.zero;
  [SerializeField] private scpWPRoute gscPath = null;
  [SerializeField] private scpMiniMap gscMiniMap = null;
  [SerializeField] private scpSmoothLookAt gsc2ndCam = null;
  [SerializeField] private scpSplitScreen gscSpScreen = null;

  [SerializeField] private float gfCarOffset = 10f;
  [SerializeField] private float gfRBMass = 1f;
  [SerializeField, Range( 1, 500 )] private int giNObjs = 10;
  [SerializeField] private E_MotionType geMotType = E_MotionType.eDamped;

  private void Start() {
  
  }

  public void vStart( int i_NCars, float f_CarOffset, float f_Delay_s )
  {
    // Negative counts and offsets become 0.
    giNObjs = Mathf.Max( 0, i_NCars );
    gfCarOffset = Mathf.Max( 0, f_CarOffset );

    // Invoke finds vStartSpawn by its name as a string, so the method has to keep that name.
    Invoke( "vStartSpawn", f_Delay_s );
  }

  private void vStartSpawn() {
    vCreateObjs( giNObjs, gfCarOffset, geMotType, gfRBMass );
  }

  public void vCreateObjs( int i_NObjs, float f_CarOffset, E_MotionType e_MotionType, float f_RBMass ) 
  { 
    Transform tBack, tFront;
    Transform tLast = null;

    Debug.Log( "Starting Spawner" );

    if( gtTarget == null ) 
    { return; }           

    Vector3 v3LookTrgt = gscPath.v3GetWPPos( 1 );

    // One stop flag per car, allocated before the checks below can return.
    kVars.pabCarsStopN = new bool[ i_NObjs ];

    scpCarJoystickCtrl scCtrlJ = gtTarget.GetComponent<scpCarJoystickCtrl>();
    if( scCtrlJ == null ) {
      return;
    }

    // The spacing between cars is the length of gv3Translate.
    float fCompDelta = gv3Translate.magnitude;

    Vector3 v3PosIni = gscPath.v3GetWPPos( 0 );

    // Primer coche donde empiezan los demás
    scCtrlJ.pfPkmTot = ( i_NObjs * fCompDelta ) + f_CarOffset;
    // With 10 cars, spacing 5 and offset 10, the leader lands at 60 along the route. The out
    // parameters fill its waypoint and in-segment distance, and vCtr2Dmp copies all three to its
    // follower.
    gtTarget.transform.position = gscPath.v3GetPathPosTot( scCtrlJ.pfPkmTot, out scCtrlJ.piWPCurr, out scCtrlJ.pfPkmPar );
    scCtrlJ.vCtr2Dmp();

    // Faces waypoint 1 for now. After the loop, vLookFront re-aims the leader at its current
    // waypoint.
    gtTarget.LookAt( v3LookTrgt ); 
    Debug.Log( "Spw Trgt: "+ gtTarget.name +" : "+ scCtrlJ.piWPCurr +","+ scCtrlJ.pfPkmPar );

    // tFront always holds the end point of the car placed last, starting with the leader's, so
    // each new car follows the one directly ahead.
    tBack = kVars.tGetChildTag( gtTarget, kVars.SZ_tgPtIni );
    tFront = kVars.tGetChildTag( gtTarget, kVars.SZ_tgPtEnd );

    // Other cars
    for( int i=0; i<i_NObjs; i++ )
    {
      // position
      Vector3 v3Pos0 = v3PosIni + ( i_NObjs - i ) * gv3Translate;

      // The staggered start position is overwritten by a point on the route when the car has a
      // follower.
      GameObject goObj;
      goObj = Instantiate( goPrefabObj, v3Pos0, Quaternion.identity, gtHolderObjs );
      goObj.name = "oObj_" + ( i + 1 ).ToString( "000" );
      goObj.transform.SetParent( gtHolderObjs );

      scnDmpFctFllwr scDmpFA = goObj.GetComponent< scnDmpFctFllwr >();
      if( scDmpFA != null ) 
      {
        scDmpFA.piLane = giLane;
        scDmpFA.piSerial = i;
        scDmpFA.pkPositionalSpring.ptSourceObject = tFront;
        scDmpFA.peMotionCopyingType = e_MotionType;
        scDmpFA.pkPositionalSpring.pbDstConfort = ( e_MotionType == E_MotionType.eCar ); 
        scDmpFA.pscRoute = gscPath;
        scDmpFA.piWPCurr = 1;
        // With the numbers above, car i sits at 60 - (i+1)*5, which is 55 down to 10.
        scDmpFA.pfPkmTot = scCtrlJ.pfPkmTot - ( i + 1 ) * fCompDelta;
        goObj.transform.position = gscPath.v3GetPathPosTot( scDmpFA.pfPkmTot, out scDmpFA.piWPCurr, out scDmpFA.pfPkmPar );
        scDmpFA.vFrontView();
      }

      Rigidbody rObjRgB = goObj.GetComponent< Rigidbody >();
      if( rObjRgB != null ) 
      { 
        rObjRgB.mass = f_RBMass;
      } else {
        Debug.Log( goObj.name + " ERROR: no RgBody " + f_RBMass );
      }

      tBack = kVars.tGetChildTag( goObj.transform, kVars.SZ_tgPtIni );

      // spring
      if( goPrefabSpr != null ) 
      {  
        // springs
        GameObject goSpr = Instantiate( goPrefabSpr, Vector3.zero, Quaternion.identity, gtHolderSpr );
        goSpr.name = "oSpr_" + i.ToString( "000" );
        goSpr.transform.SetParent( gtHolderSpr );

        scpMultiLine scObj1To2 = goSpr.GetComponent< scpMultiLine >();
        if( scObj1To2 != null ) 
        {
          // The spring runs from the front car's end point to this car's start point.
          scObj1To2.vSetTargets( tFront, tBack );
        }
      }

      tFront = kVars.tGetChildTag( goObj.transform, kVars.SZ_tgPtEnd );
      tLast = goObj.transform;

      // add to minimap
      gscMiniMap.vAddCar( goObj.transform );

      // add to the 2nd cam
      gsc2ndCam.vSetTarget( tLast );
        
      // The minimap, second camera and split-screen targets are reset on every pass, so the last
      // spawned car is the one left targeted.
      if( gscSpScreen != null )
      {
        gscSpScreen.vSetTarget( 1, tLast );
      }
    }

    // adjust the 1st car to go on
    scCtrlJ.vLookFront();

    gscMiniMap.vSetActive( false );
    vCarAdjust();
  }

  private void vCarAdjust() 
  {
    // Every scpCarColls becomes a kinematic trigger without gravity, and collision detection stays
    // on only in eCar mode.
    scpCarColls[] scpArColls = FindObjectsOfType< scpCarColls >();
    foreach( scpCarColls scpACol in scpArColls )
    {
      scpACol.vSetParams( true, ( kVars.peMode == E_MotionType.eCar ), false, true );
    }

    switch( kVars.peMode ) 
    {
      case E_MotionType.eTrain:
        break;
      case E_MotionType.eDamped:
        break;
      case E_MotionType.eCar:
        break;
    }
  }
}
