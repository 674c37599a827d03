/*
 * Plays a sprite sheet as a flipbook on one renderer. It scales the material's main texture down
 * to one cell and steps the texture offset through the grid on a MovementEffects coroutine. vSetup
 * must run before the loop starts: it stops any loop tagged with this object's instance ID, makes
 * the per-renderer material copy and sets the cell scale. Start calls vRun after a delay when
 * auto-start is on, while vSetGifParams sets the grid, speed and texture and starts the loop at
 * once. OnDestroy stops the loop and destroys the material copy.
 */
using UnityEngine;
using MovementEffects;

public class scpAnimateSpriteSheet : MonoBehaviour
{
    const string SZ_CrtGifs = "CrtGifs";
    const string SZ_ShaderTexture = "_MainTex"; //for other Shader use "_MainTex"
    Material gmtCopy;

    [SerializeField]
    Renderer gscRndr = null;       //Renders when all Image is visible in Camera
    [SerializeField]
    int giRows = 5;
    [SerializeField]
    int giColumns = 5;
    [SerializeField]
    public float gfFramesPerSecond = 10.0f;
    [SerializeField]
    bool gbRunOnce = true;
    [SerializeField]
    bool gbAutoStart = true; //to avoid conflict when used with another module, for example : MovieMaker


    public float pfRunTimeInSeconds
    {
        get
        {
            // Frame count divided by speed; a 5 by 5 sheet at 10 frames per second runs 2.5
            // seconds.
            return 1f/gfFramesPerSecond * (giColumns * giRows);
        }
    }



    void Start()
    {
       if (gbAutoStart) {

            // Called by name after five seconds.
            Invoke("vRun", 5);
       }        
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtGifs);
        Destroy(gmtCopy);
    }

    void vRun() {
        vSetup();
        // Tagging the loop with the instance ID and tag lets vSetup and OnDestroy stop only this
        // object's loop.
        Timing.RunCoroutine(ieUpdateTiling(gfFramesPerSecond), gameObject.GetInstanceID(), SZ_CrtGifs);
    }

    void vSetup()
    {
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtGifs);

        if (gscRndr == null)
            gscRndr = GetComponent<Renderer>();

        // Copying the material keeps tiling changes from reaching other renderers that share the
        // original; the renderer makes its own copy once, later calls reuse it.
        gmtCopy = gscRndr.material;         //Force material Copy
        gscRndr.sharedMaterial = gmtCopy;

       
        // Each cell is one column wide and one row high in UV space; 5 columns and 5 rows give a
        // scale of (0.2, 0.2).
        Vector2 v2Scale = new Vector2(1.0f / giColumns, 1.0f / giRows);
        gscRndr.sharedMaterial.SetTextureScale(SZ_ShaderTexture, v2Scale);
    }



    System.Collections.Generic.IEnumerator<float> ieUpdateTiling(float f_Frq_s)
    {
        float fX = 0, fY = 0;
        Vector2 v2Offset = Vector2.zero;
        float fDelay_s = 1.0f / f_Frq_s;
 
        while (true)
        {
            // Rows are walked from the highest index down because UV y grows upward, so the top
            // row of the sheet plays first; with 5 rows the y offset goes 0.8, 0.6 and so on down
            // to 0.
            for (int iCont = giRows - 1; iCont >= 0; iCont--)
            {
                fY = (float)iCont / giRows;

                for (int jCont = 0; jCont <= (giColumns-1); jCont++)
                {
                    fX = (float)jCont / giColumns;

                    v2Offset.Set(fX, fY);
                    gmtCopy.SetTextureOffset(SZ_ShaderTexture, v2Offset);
                    Debug.Log(name + ": ("  + iCont + ", "  + jCont + " )");
                    yield return Timing.WaitForSeconds(fDelay_s);
                }

            }
            // Without run-once, the whole grid repeats forever.
            if (gbRunOnce)
                yield break;
        }
        
    }

    public void vSetGifParams(int i_Cols, int i_Rows, float f_Fps, bool b_RunOnce, Texture2D tx_Img) {
        giRows = i_Rows;
        giColumns = i_Cols;
        gfFramesPerSecond = f_Fps;
        gbRunOnce = b_RunOnce;
        if (gscRndr == null)
            gscRndr = GetComponent<Renderer>();
        // The texture is set before vSetup so the cell scale applies to it, and vSetup stops any
        // running loop before the new one starts below.
        gscRndr.material.mainTexture = tx_Img;

        vSetup();

        Timing.RunCoroutine(ieUpdateTiling(gfFramesPerSecond), gameObject.GetInstanceID(), SZ_CrtGifs);
    }

    public void vSetGifParams(Vector4 v4_Params, Texture2D tx_Img) {
        // The Vector4 packs columns, rows, frames per second and run-once; x and y are truncated
        // to integers, and any positive w means run once.
        vSetGifParams((int)v4_Params.x, (int)v4_Params.y, v4_Params.z, v4_Params.w>0,tx_Img);
    }
}
