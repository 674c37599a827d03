/*
 * Takes a one-off photo from a camera that is normally kept disabled and shows it in a UI image.
 * vCamPhoto sets the icon for the given type, raises gbShot and enables the camera. The next
 * OnPostRender clears the flag and starts ieOnPostRender, which waits one frame and turns
 * anti-aliasing off. It then renders the camera into a temporary RenderTexture, copies that into a
 * Texture2D and wraps it in a sprite shown under gtImgParent. It can also write a PNG, then
 * restores anti-aliasing. Start must run before any shot, because it caches the pixel size and
 * hides the image parent.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class scpCamShot : Singleton<scpCamShot> {
    [SerializeField] private Camera gscCam;
    [SerializeField] private int giCamPixelsWidth;
    [SerializeField] private int giCamPixelsHeight;

    [SerializeField] private Image guiimImage;
    [SerializeField] private Image guiimIcon;
    private Transform gtImgParent;

    [SerializeField] private Sprite[] gaspIcons;

    [SerializeField] private int giCamDepth = -2;
    [SerializeField] private bool gbSavePict;
    [SerializeField] private bool gbShot;

    private int giAntiAliasingSettingsOld;
    private Sprite gxPhoto;
    private kVars.E_Multas geMType = kVars.E_Multas.eRisk;
    protected static scpCamShot gscCurrent;
    protected static scpCamShot pscCurrent {
        get {
            if(gscCurrent == null) Debug.Log("scpCamShot no loaded!!!");
            return gscCurrent;
        }
    }

    private void Start() {
        gbShot = false;
        if(gscCam == null) {
            gscCam = GetComponent<Camera>();
        }
        // Camera depth orders rendering: this camera draws before any camera with a higher depth.
        gscCam.depth = giCamDepth;
        gtImgParent = guiimImage.transform.parent;
        kVars.vSetActive(gtImgParent,false);
        // The pixel size is read once here, so every later shot uses this resolution.
        giCamPixelsWidth = gscCam.pixelWidth;
        giCamPixelsHeight = gscCam.pixelHeight;
        // Kept disabled so that OnPostRender only fires after vCamPhoto switches it on.
        gscCam.enabled = false;
    }

    public void vCamPhoto(kVars.E_Multas e_Type) {
        // eNone is ignored: no icon is set and no shot is taken.
        if(e_Type != kVars.E_Multas.eNone) {
            geMType = e_Type;
            vSetIcont(e_Type);
            gbShot = true;
            gscCam.enabled = true;
        }
    }

    void OnPostRender() {
        if(gbShot) {
            // Clearing the flag before starting the coroutine stops the next rendered frame from
            // starting a second capture.
            gbShot = false;
            StartCoroutine(ieOnPostRender());
        }
    }

    IEnumerator ieOnPostRender() {
        yield return null;
        giAntiAliasingSettingsOld = QualitySettings.antiAliasing;
        // The old level is saved here and put back at the end of the coroutine.
        QualitySettings.antiAliasing = 0;
        Rect rCamRect = new Rect(0,0,giCamPixelsWidth,giCamPixelsHeight);
        RenderTexture scRndTexture = new RenderTexture(giCamPixelsWidth,giCamPixelsHeight,24);
        Texture2D txScreenShot = new Texture2D(giCamPixelsWidth,giCamPixelsHeight,TextureFormat.RGB24,false);
        gscCam.targetTexture = scRndTexture;
        // ReadPixels copies from RenderTexture.active, so the render texture must be active before
        // the Render and ReadPixels calls.
        RenderTexture.active = scRndTexture;
        gscCam.Render();
        txScreenShot.ReadPixels(rCamRect,0,0);
        txScreenShot.Apply();
        RenderTexture.active = null;
        gscCam.targetTexture = null;
        // Disabling the camera again ends OnPostRender calls until the next vCamPhoto.
        gscCam.enabled = false;
        Destroy(scRndTexture);
        Vector2 v2Pivot = new Vector2(0f,0f);
        // The pivot is at the bottom-left, at 70 pixels per unit, so a 1400-pixel-wide shot is 20
        // units wide.
        Sprite xSprite = Sprite.Create(txScreenShot,rCamRect,v2Pivot,70f);
        // The previous photo's sprite and texture are freed, so each shot does not keep another.
        if(gxPhoto != null) { Destroy(gxPhoto.texture); Destroy(gxPhoto); }
        gxPhoto = xSprite;
        guiimImage.sprite = xSprite;
        kVars.vSetActive(gtImgParent,true);
        if(gbSavePict) {
            byte[] baPixels = txScreenShot.EncodeToPNG();
            // The name has one-second resolution, so two saves in the same second go to one path
            // and the later overwrites. The screenshots folder is made when it does not exist.
            string szPath = szScreenShotName(giCamPixelsWidth,giCamPixelsHeight);
            Directory.CreateDirectory(Path.GetDirectoryName(szPath));
            File.WriteAllBytes(szPath,baPixels);
        }
        QualitySettings.antiAliasing = giAntiAliasingSettingsOld;
    }

    private void vSetIcont(kVars.E_Multas e_Multa) {
        // The index from kVars.iMutlta2Id must lie within gaspIcons, or the array access throws.
        int iIcon = kVars.iMutlta2Id(e_Multa);
        guiimIcon.sprite = gaspIcons[iIcon];
    }

    /// <summary>
    /// Builds dataPath/screenshots/screen_WxH_timestamp.png, with a timestamp down to the second,
    /// for example screen_1920x1080_ followed by the date and time.
    /// </summary>
    public static string szScreenShotName(int width,int height) {
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png",
                            Application.dataPath,
                            width,
                            height,
                            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void vCopy2ClipBoard()
    {
    }
}
