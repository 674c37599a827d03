/*
 * Keeps TextMesh text a steady world size under the main orthographic camera while matching font
 * resolution to screen pixels. Update compares the camera's orthographic size with the cached
 * value and recomputes only when it changed. Starting the cache at float.MinValue makes the first
 * frame always adjust.
 */
using UnityEngine;

//--------------------------------------
public class scpSharpText : MonoBehaviour
{
    [SerializeField]
    private TextMesh[] gascTextMesh;
    [SerializeField]
    private float gfSharpness;
    [SerializeField]
    private float gfSizeInUnits = 15;
    [SerializeField]
    private float gfOld = float.MinValue;

    //<------------------------------------------------------------
    //<------------------------------------------------------------
    void Update()
    {
        if (gfOld != Camera.main.orthographicSize)
        {
            vAdjustTMsh();
        }
    }
    //<------------------------------------------------------------
    //>------------------------------------------------------------
    private void vAdjustTMsh()
    {
        gfOld = Camera.main.orthographicSize;
        // With a 1080-pixel screen and orthographic size 5, sharpness is 1080 / 100 = 10.8, giving
        // font size 162 and character size about 0.093.
        gfSharpness = Screen.height / (20 * gfOld);
        int newSize = Mathf.RoundToInt(gfSharpness * gfSizeInUnits);
        // Scaling character size by the inverse keeps font size times character size near
        // gfSizeInUnits, so only glyph detail changes.
        float newScale = 1 / gfSharpness;
        foreach (TextMesh thisText in gascTextMesh)
        {
            thisText.fontSize = newSize;
            thisText.characterSize = newScale;
        }
    }
}
