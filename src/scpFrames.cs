/*
 * Plays a frame animation by swapping whole textures on several renderers rather than offsetting
 * one sheet. When auto-start is on, vRun runs five seconds after start. It stops any loop tagged
 * with this object's instance ID, turns the sprites, if any, into textures and starts a
 * MovementEffects loop that sets the next texture at each tick. Visibility callbacks on this
 * object's renderer pause the stepping while it is off camera, though the ticks keep running.
 */
using UnityEngine;
using MovementEffects;

public class scpFrames : MonoBehaviour
{
    const string SZ_CrtGifs = "CrtGifs";
    const string SZ_ShaderTexture = "_MainTex"; //for other Shader use "_MainTex"

    [Header("read/Write enable !!!")]
    [SerializeField]
    Sprite[] gaspImages = null;
    [SerializeField]
    Texture2D[] gatxImages = null;
    Material gmtCopy;
 
    [SerializeField]
    Renderer[] gascRndrs = null;       //Renders when all Image is visible in Camera

    [SerializeField]
    public float gfFramesPerSecond = 10.0f;
    [SerializeField]
    bool gbRunOnce = true;
    [SerializeField]
    bool gbAutoStart = true; //to avoid conflict when used with another module, for example : MovieMaker

    bool gbVisibleByCam = true;

    public float pfRunTimeInSeconds
    {
        get
        {
            // Image count divided by speed; 20 images at 10 frames per second take 2 seconds.
            return 1f / gfFramesPerSecond * gatxImages.Length;
        }
    }



    void Start()
    {
        if (gbAutoStart)
        {
            Invoke("vRun", 5);
        }
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtGifs);
    }

    private void OnBecameVisible()
    {
        gbVisibleByCam = true;
    }

    private void OnBecameInvisible()
    {
        gbVisibleByCam = false;
    }

    void vRun()
    {        
        vSetup();

        vSprite2Textures(gaspImages);

        Timing.RunCoroutine(ieUpdateTiling(gfFramesPerSecond), gameObject.GetInstanceID(), SZ_CrtGifs);
    }

    void vSetup()
    {
        Timing.KillCoroutines(gameObject.GetInstanceID(), SZ_CrtGifs);
    }

    System.Collections.Generic.IEnumerator<float> ieUpdateTiling(float f_Frq_s)
    {       
        float fDelay_s = 1.0f / f_Frq_s;
        int iId = 0;

        while (true)
        {
            if (gbVisibleByCam)
            {
                foreach (Renderer scR in gascRndrs)
                {
                    scR.material.mainTexture = gatxImages[iId];
                }
                // Wraps back to the first image after the last; gbRunOnce ends the loop there,
                // once every image was shown.
                iId = (++iId) % gatxImages.Length;
                // Example with 3 images: the index runs 1, 2, 0, and run-once stops when it
                // reaches 0 after the third image was shown; gatxImages must not be empty here.
                if (gbRunOnce && iId == 0)
                    yield break;

            }
            // The wait happens even while hidden, so the loop keeps ticking at the frame rate
            // without advancing.
            yield return Timing.WaitForSeconds(fDelay_s);
        }

    }



    //convert Sprites to Textures    
    private void vSprite2Textures(Sprite[] ax_Sprites)
    {
        int iNumSprites = ax_Sprites.Length;
        // With no sprites, the textures set in the inspector stay in use.
        if (iNumSprites == 0)
            return;

        gatxImages = new Texture2D[iNumSprites];
        for (int iCont = 0; iCont < iNumSprites; iCont++)
        {
            gatxImages[iCont] = txSpriteToTexture2D(ax_Sprites[iCont]);
        }


    }

    private Texture2D txSpriteToTexture2D(Sprite x_Sprite)
    {
        try
        {
            Rect rSprite = x_Sprite.rect;
            // A sprite narrower or lower than its texture is cut out of the atlas. A sprite filling
            // its texture returns that texture itself.
            if (rSprite.width != x_Sprite.texture.width || rSprite.height != x_Sprite.texture.height)
            {
                // Coordinates are rounded up to whole pixels before copying.
                Rect rTRG = new Rect(Mathf.CeilToInt(x_Sprite.textureRect.x), Mathf.CeilToInt(x_Sprite.textureRect.y),
                                    Mathf.CeilToInt(x_Sprite.textureRect.width), Mathf.CeilToInt(x_Sprite.textureRect.height));
                Texture2D txCutOut = new Texture2D((int)rTRG.width, (int)rTRG.height, TextureFormat.ARGB32, false);
                Color[] acPx = txCutOut.GetPixels();
                // GetPixels needs the source texture to be readable, which is why the header asks
                // for read/write.
                Color[] acBf = x_Sprite.texture.GetPixels((int)rTRG.x, (int)rTRG.y, (int)rTRG.width, (int)rTRG.height);

                txCutOut.SetPixels(acBf);
                txCutOut.Apply();
                return txCutOut;
            }
            return x_Sprite.texture;
        }
        catch
        {
            // Any failure logs the sprite name and falls back to the whole atlas texture.
            Debug.Log(name + " ERROR: " + x_Sprite.name);
            return x_Sprite.texture;
        }
    }

   
}
