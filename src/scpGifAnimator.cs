/*
 * Animates a grid sprite sheet from the game clock. Start scales the texture to one cell, and each
 * frame picks the cell for the current time and sets the material's texture offset to it.
 */
using UnityEngine;

public class scpGifAnimator : MonoBehaviour {

    [SerializeField]
    Renderer gscRndr = null;
    Vector2 gv2Size;
    int giNCells;
    
    [SerializeField]
    int giUvAnimationTileX = 24;    
    [SerializeField]
    int giUvAnimationTileY = 1; 
    [SerializeField]    
    float gfFramesPerSecond = 10f;

    void Start()
    {
        if (gscRndr == null)
            gscRndr = GetComponent<Renderer>();
        
        giNCells = giUvAnimationTileX * giUvAnimationTileY;
        gv2Size = new Vector2(1.0f / giUvAnimationTileX, 1.0f / giUvAnimationTileY);
        gscRndr.material.SetTextureScale("_MainTex", gv2Size);
    }

    void Update()
    {
        float fIndex = (int)(Time.time * gfFramesPerSecond);
        fIndex %= giNCells;		

        float fUvx = fIndex % giUvAnimationTileX;
        float fUvy = (int)(fIndex / giUvAnimationTileX);


        // Rows are counted from the top; with 4 by 2 tiles, cell 5 is column 1, row 1, giving
        // offset (0.25, 0).
        Vector2 v2Offset = new Vector2(fUvx* gv2Size.x, 1.0f - gv2Size.y - fUvy * gv2Size.y);
        gscRndr.material.SetTextureOffset("_MainTex", v2Offset);        
    }
}
