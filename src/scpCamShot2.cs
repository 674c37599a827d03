/*
 * Captures one frame from a normally disabled camera into a sprite shown in a UI image, optionally
 * saving it as a PNG. vCamPhoto raises gbShot and enables the camera. The following OnPostRender
 * clears the flag and starts ieOnPostRender, which waits 0.2 seconds, renders into a temporary
 * RenderTexture, reads it into a Texture2D and displays it. The camera stays enabled during the
 * wait and is disabled only at the end. Unlike scpCamShot, there is no type icon and anti-aliasing
 * is left unchanged.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class scpCamShot2 : Singleton<scpCamShot2> {
    [SerializeField] private Camera gscCam;
    [SerializeField] private int giCamPixelsWidth;
    [SerializeField] private int giCamPixelsHeight;

    [SerializeField] private Image guiimImage;
    private Transform gtImgParent;

    [SerializeField] private bool gbSavePict;
    [SerializeField] private bool gbShot;
    private Sprite gxPhoto;

    protected static scpCamShot2 gscCurrent;
    protected static scpCamShot2 pscCurrent {
        get {
            if(gscCurrent == null) Debug.Log("scpCamShot2 no loaded!!!");
            return gscCurrent;
        }
    }

    private void Start() {
        gbShot = false;
        if(gscCam == null) {
            gscCam = GetComponent<Camera>();
        }
        gtImgParent = guiimImage.transform.parent;
        kVars.vSetActive(gtImgParent,false);
        // Pixel size is cached once, so every shot uses the resolution from Start.
        giCamPixelsWidth = gscCam.pixelWidth;
        giCamPixelsHeight = gscCam.pixelHeight;
        gscCam.enabled = false;
    }

    public void vCamPhoto() {
        gbShot = true;
        gscCam.enabled = true;
        Debug.Log(name + " SHOT ");
    }

    void OnPostRender() {
        if(gbShot) {
            gbShot = false;
            StartCoroutine(ieOnPostRender());
        }
    }

    IEnumerator ieOnPostRender() {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the capture does not
        // resume.
        yield return new WaitForSeconds(0.2f);

        Rect rCamRect = new Rect(0,0,giCamPixelsWidth,giCamPixelsHeight);

        Debug.Log(" <<<<< " + rCamRect.ToString());

        RenderTexture scRndTexture = new RenderTexture(giCamPixelsWidth,giCamPixelsHeight,24);

        Texture2D txScreenShot = new Texture2D(giCamPixelsWidth,giCamPixelsHeight,TextureFormat.RGB24,false);

        gscCam.targetTexture = scRndTexture;
        // ReadPixels reads from RenderTexture.active, which is why it is set before rendering and
        // reset to null afterwards.
        RenderTexture.active = scRndTexture;
        gscCam.Render();
        txScreenShot.ReadPixels(rCamRect,0,0);
        txScreenShot.Apply();
        RenderTexture.active = null;
        gscCam.targetTexture = null;
        Destroy(scRndTexture);

        Vector2 v2Pivot = new Vector2(0f,0f);
        // Bottom-left pivot at 70 pixels per unit: a 700-pixel-wide capture becomes a 10-unit-wide
        // sprite.
        Sprite xSprite = Sprite.Create(txScreenShot,rCamRect,v2Pivot,70f);
        // The previous photo's sprite and texture are freed, so each shot does not keep another.
        if(gxPhoto != null) { Destroy(gxPhoto.texture); Destroy(gxPhoto); }
        gxPhoto = xSprite;
        guiimImage.sprite = xSprite;
        kVars.vSetActive(gtImgParent,true);

        if(gbSavePict) {
            byte[] baPixels = txScreenShot.EncodeToPNG();
            string szPath = szScreenShotName(giCamPixelsWidth,giCamPixelsHeight);
            Directory.CreateDirectory(Path.GetDirectoryName(szPath));
            File.WriteAllBytes(szPath,baPixels);
        }
        // The camera is switched off only now, so it keeps rendering through the 0.2-second wait.
        gscCam.enabled = false;
        gbShot = false;
    }

    /// <summary>
    /// Uses the same name pattern and folder as scpCamShot, so captures of the same size from both
    /// in the same second share a path and the later one overwrites.
    /// </summary>
    public static string szScreenShotName(int width,int height) {
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png",
                            Application.dataPath,
                            width,
                            height,
                            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}
