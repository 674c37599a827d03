/*
 * Keeps a marker a fixed route distance ahead of the player car. Each frame it reads the car's
 * travelled distance from its follower and adds a constant world-space offset.
 */
using UnityEngine;

public class scpPointer : MonoBehaviour
{
  [SerializeField] private scpWPCarJoystickCtrl gscCarJ;
  [SerializeField] private float pfPkTot;
  [SerializeField] private scpWPRoute gscPath;
  [SerializeField] private float gfPkOffset = 4f;
  [SerializeField] private Vector3 gv3Offset = Vector3.zero;

  private Transform gtMe;

  private void Start() 
  { 
    gtMe = transform;
    vSetup();
  }

  private void Update()
  {
    // With the car at 120 and gfPkOffset 4, the marker sits at 124 along the route.
    pfPkTot = gscCarJ.pscSFFr.pfPkmTot + gfPkOffset;

    int iWP;
    float fPar;

    Vector3 v3Pos = gv3Offset + gscPath.v3GetPathPosTot( pfPkTot, out iWP, out fPar );

    gtMe.position = v3Pos;
  }

  private void vSetup() 
  {
    // Uses the follower's route when none is assigned.
    if( gscPath == null )
    {
      gscPath = gscCarJ.pscSFFr.pscRoute;
    }

    pfPkTot = gscCarJ.pscSFFr.pfPkmTot + gfPkOffset;
  }
}
