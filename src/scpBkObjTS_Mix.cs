/*
 * Picks one sprite-sheet animation from parallel arrays of parameters and textures and hands it to
 * a scpAnimateSpriteSheet, enabling that component only after its parameters are set.
 */
using UnityEngine;

public class scpBkObjTS_Mix : MonoBehaviour {

    [SerializeField]
    scpAnimateSpriteSheet gscGifAnimator = null;

    [SerializeField]
    Vector4[] gav4GifParams = null;   //Columns, Rows, Fps, bRunOnce

    [SerializeField]
    Texture2D[] gatxGifs = null;

    [SerializeField]
    kVars.E_GifAnim geGif;

    void Awake()
    {
        gscGifAnimator.enabled = false;    //To call process
    }

    // Use this for initialization
    void Start () {
        vSetGifAnim(geGif);
    }

    public void vSetGifAnim(kVars.E_GifAnim e_Gif)
    {
        // Value 0 picks index 0, 1 or 2 at random; the modulo keeps the index inside the shorter
        // array, so 4 with three entries gives 1, and both arrays must be non-empty.
        int iId = ((int)e_Gif == 0) ? Random.Range(0, 3) : (int)e_Gif;
        iId %= Mathf.Min(gav4GifParams.Length, gatxGifs.Length);
        gscGifAnimator.vSetGifParams(gav4GifParams[iId], gatxGifs[iId]);

        gscGifAnimator.enabled = true;
    }
}
