/*
 * Builds the line of cars on a waypoint route behind a player car driven by scpWPCarJoystickCtrl;
 * the leader's follower component holds its route distances. vStartSpawner limits the count,
 * offset and spring elasticity, stores the motion type and schedules vStartSpawn after a delay.
 * Each spawned car is placed one spacing behind the previous one. It follows that car's end point
 * with the given elasticity and gets its collision flags, and an optional spring links each pair.
 * Afterwards the first street-event trigger is moved ahead of the leader. The spring holder is
 * shown only when the stored geMotType is eDamped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ElroTor;

public class scpWPSpawner : MonoBehaviour 
{
  [SerializeField] private int giLane = 0;
  [SerializeField] private Transform gtTarget = null;
  [SerializeField] private Transform gtHolderObjs = null;
  [SerializeField] private GameObject goPrefabObj = null;
  [SerializeField] private Transform gtHolderSpr = null;
  [SerializeField] private GameObject goPrefabSpr = null;
  [SerializeField] private scpWPRoute gscPath = null;
  [SerializeField] private scpSplitScreen gscSpScreen = null;

  [Header("Street Events")]
  [SerializeField] private scpStEvTrigger gscTrEnter;

  [SerializeField] private float gfCarOffset = 10f;
  [SerializeField, Range( 1, 500 ) ] private int giNObjs = 10;
  [Range( 0.1f, 10f )] private float gfSprElasticity = 4.0f;
  [SerializeField] private Vector3 gv3Translate = Vector3.zero;
  [SerializeField] private E_MotionType geMotType = E_MotionType.eDamped;

  private void Start() {
  
  }

  public void vStartSpawner( int i_NCars, float f_CarOffset, float f_Delay_s, float f_SprElasticity, E_MotionType e_MType )
  {
    giNObjs         = Mathf.Max( 0, i_NCars );
    gfCarOffset     = Mathf.Max( 0, f_CarOffset );
    // Elasticity is clamped into the range kVars defines.
    gfSprElasticity = Mathf.Clamp( f_SprElasticity, kVars.F_SprElasticityMin, kVars.F_SprElasticityMax );
    geMotType       = e_MType;
    Invoke( "vStartSpawn", f_Delay_s );
  }

  private void vStartSpawn() {
    // The stored motion type is passed both for the cars and for the leader's follower.
    vCreateObjs( giNObjs, gfCarOffset, geMotType, gfSprElasticity, geMotType );
  }

  /// <summary>
  /// spawn cars
  /// </summary>
  public void vCreateObjs( int i_NObjs, float f_CarOffset, E_MotionType e_MotionType, float f_SprElasticity, E_MotionType e_MType ) 
  { 
    Transform tBack, tFront;
    Transform tLast = null;

    Debug.Log( "Starting Spawner:" + e_MotionType.ToString() );

    if( gtTarget == null ) 
    { return; }           

    // Publishes the chosen motion type in kVars.
    kVars.peMotionType = e_MotionType;

    Vector3 v3LookTrgt = gscPath.v3GetWPPos( 1 );
    kVars.pabCarsStopN = new bool[ i_NObjs ];

    scpWPCarJoystickCtrl scWPCJCtrl = gtTarget.GetComponent<scpWPCarJoystickCtrl>();
    if( scWPCJCtrl == null ) 
    { return; }

    // The leader's follower copies motion with the last parameter's type.
    scWPCJCtrl.pscSFFr.peMotionCopyingType = e_MType;

    float fDeltaPart = gv3Translate.magnitude;
    Vector3 v3PosIni = gscPath.v3GetWPPos( 0 );

    // first car where others go behind
    scWPCJCtrl.pscSFFr.pfPkmTot = ( i_NObjs * fDeltaPart ) + f_CarOffset;
    // With 5 cars, spacing 8 and offset 10, the leader sits at 50 and the cars at 42, 34, 26, 18
    // and 10.
    gtTarget.transform.position = gscPath.v3GetPathPosTot( scWPCJCtrl.pscSFFr.pfPkmTot, out scWPCJCtrl.pscSFFr.piWPCurr, out scWPCJCtrl.pscSFFr.pfPkmPar );
    Debug.Log( "** Spw Trgt >> "+ gtTarget.name +" : "+ scWPCJCtrl.pscSFFr.piWPCurr +","+ scWPCJCtrl.pscSFFr.pfPkmPar +", "+ scWPCJCtrl.pscSFFr.pfPkmTot );

    gtTarget.LookAt( v3LookTrgt ); 

    tBack  = kVars.tGetChildTag( gtTarget, kVars.SZ_tgPtIni );
    tFront = kVars.tGetChildTag( gtTarget, kVars.SZ_tgPtEnd );

    // Other cars
    for( int i=0; i<i_NObjs; i++ )
    {
      // position
      Vector3 v3Pos0 = v3PosIni + ( i_NObjs - i ) * gv3Translate;

      GameObject goObj;
      goObj = Instantiate( goPrefabObj, v3Pos0, Quaternion.identity, gtHolderObjs );
      goObj.name = "oCar_" + ( i + 1 ).ToString( "000" );
      goObj.transform.SetParent( gtHolderObjs );

      // body
      scnDmpFctFllwr scDmpFA = goObj.GetComponent< scnDmpFctFllwr >();
      if( scDmpFA != null ) 
      {
        scDmpFA.piLane = giLane;
        scDmpFA.piSerial = i;
        scDmpFA.pkPositionalSpring.ptSourceObject = tFront;
        // The same elasticity is used on all three axes.
        scDmpFA.pkPositionalSpring.pv3SprElasticity = f_SprElasticity * new Vector3( 1f, 1f, 1f );
        scDmpFA.peMotionCopyingType = e_MotionType;
        // Distance comfort on the spring is enabled only in eCar mode.
        scDmpFA.pkPositionalSpring.pbDstConfort = ( e_MotionType == E_MotionType.eCar );
        scDmpFA.pscRoute = gscPath;
        scDmpFA.piWPCurr = 1;
        scDmpFA.pfPkmTot = scWPCJCtrl.pscSFFr.pfPkmTot - ( i + 1 ) * fDeltaPart;
        goObj.transform.position = gscPath.v3GetPathPosTot( scDmpFA.pfPkmTot, out scDmpFA.piWPCurr, out scDmpFA.pfPkmPar );
        scDmpFA.vFrontView();
      }

      // collisions
      scpCarCollisions scScCarColls = goObj.GetComponentInChildren< scpCarCollisions >();
      if( scScCarColls != null )
      {
        // Makes the car a kinematic trigger without gravity. Collisions are detected only when the
        // follower's type is eCar, so a car with collisions also needs the follower.
        scScCarColls.vSetParams( true, ( scDmpFA.peMotionCopyingType == E_MotionType.eCar ), false, true );
      } else 
      {
        Debug.Log( gameObject.name + " : " + goObj.name + " ERROR: No Collisions" );
      }

      tBack = kVars.tGetChildTag( goObj.transform, kVars.SZ_tgPtIni );

      // spring
      if( goPrefabSpr != null ) 
      {  
        // springs
        GameObject goSpr = Instantiate( goPrefabSpr, Vector3.zero, Quaternion.identity, gtHolderSpr );
        goSpr.name = "oSpr_" + i.ToString( "000" );
        goSpr.transform.SetParent( gtHolderSpr );

        scpSpringWD scObj1To2 = goSpr.GetComponent< scpSpringWD >();
        if( scObj1To2 != null ) 
        {
          scObj1To2.vSetTargets( tFront, tBack );
        }
      }

      // Moves the chain forward: the next car will follow this one's end point.
      tFront = kVars.tGetChildTag( goObj.transform, kVars.SZ_tgPtEnd );
      tLast = goObj.transform;

        
      // Split-screen target 1 is replaced on every pass, so it ends on the last car.
      if( gscSpScreen != null )
      {
        gscSpScreen.vSetTarget( 1, tLast );
      }
    }

    // str event
    scWPCJCtrl.vLookFront();

    // The first street event sits the configured trigger distance plus 5 more units ahead of the
    // leader. With the leader at 50 and a trigger distance of 20, it lands at 75.
    kGmParamsCtrlr.pfPk1erStEv = scWPCJCtrl.pscSFFr.pfPkmTot + kGmParamsCtrlr.kCurr().fDstTriggerStEvs + 5f;
    gscTrEnter.vSetNewPos( kGmParamsCtrlr.pfPk1erStEv );

    // spring active only for <eDamped>
    kVars.vSetActive( gtHolderSpr, ( geMotType == E_MotionType.eDamped ) );
  }

  private void vCarAdjust() 
  {
    // Applies to every scpCarCollisions in the scene the same flags the loop gives each new car,
    // choosing collision detection from kVars.peMode.
    scpCarCollisions[] scpArColls = FindObjectsOfType< scpCarCollisions >();
    foreach( scpCarCollisions scpACol in scpArColls )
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
