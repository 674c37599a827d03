/*
 * Puts one of a list of skin textures on the renderer. While a mode other than eNone is active, it
 * shows that mode's texture instead, and it restores the chosen skin when the mode returns to
 * eNone.
 */
using UnityEngine;

public class scpCarSetSkin : MonoBehaviour 
{
  [SerializeField] private Renderer gscRndr = null;
  [SerializeField] private int giSkinId = 0;
  [SerializeField] private Texture2D[] gatxSkins = null;
  [SerializeField] private Texture2D[] gatxSkinsTL = null;
  [SerializeField] private kVars.E_ModeTL geTL = kVars.E_ModeTL.eNone;

  private void Start() 
  {
    vSetSkin( giSkinId );
  }

  public void vSetSkin( int i_Id )
  {
    int iId = i_Id;
    if( iId < 0 ) 
    { // fichero -1 o menor -> random 
      iId = Random.Range( 0, gatxSkins.Length );
    }

    // The index wraps, so id 5 with three skins gives 2. The array must not be empty, because the
    // modulo divides by its length.
    giSkinId = iId % gatxSkins.Length;
    gscRndr.material.mainTexture = gatxSkins[ giSkinId ];
  }

  public void vSetSkinTL( kVars.E_ModeTL e_TL )  
  { 
    // Setting the current mode again does nothing.
    if ( e_TL == geTL )
    { return; }

    geTL = e_TL;
    // Modes other than eNone index gatxSkinsTL by the enum's integer value.
    gscRndr.material.mainTexture = ( e_TL != kVars.E_ModeTL.eNone ) ? gatxSkinsTL[ (int) geTL ] : gatxSkins[ giSkinId ];
  }
}
