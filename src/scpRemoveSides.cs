/*
 * Shows or hides up to six child transforms from a string of digits, one digit per side.
 */
using UnityEngine;

public class scpRemoveSides : MonoBehaviour
{
  public enum E_Sides { eUp = 0, eDown = 1, eLeft = 2, eRight = 3, eForward = 5, eBak = 5 }

  [SerializeField] private Transform[] gatSides = null;
  [SerializeField] private string gszSides = "101111";

  private void Start() 
  {
    vSetSides( gszSides );
  }

  public void vSetSides( string sz_Sides )  
  { 
    gszSides = sz_Sides;
    // Processes only as many sides as the array, the string and the limit of six all allow.
    int nSides = Mathf.Min( new int[] { 6, gatSides.Length, gszSides.Length } );

    for( int i=0; i<nSides; i++ )
    {
      // Character i equal to 1 shows side i, so "101111" hides the second side. Any other digit
      // hides the side, and a non-digit makes int.Parse throw.
      bool bOn = int.Parse( gszSides[ i ].ToString() ) == 1;
      gatSides[ i ].gameObject.SetActive( bOn );    
    }
  }
}
