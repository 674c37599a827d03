/*
 * Drives an on-screen stick from pointer press and drag events and exposes its offset as axis
 * values from -1 to 1. Each event moves the stick toward the pointer, clamped to a radius around
 * its rest point. On release it returns to rest only when gbStickRet is set; otherwise the last
 * value is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class scpUIJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    //=============Public========================
    public Vector2 pvJoystickData
    {
        get
        {
            // Offset divided by radius: a stick 45 units up with radius 90 reads 0.5 vertically.
            Vector3 lv3Diff = gtStick.position - gv3StartPosition;
            return lv3Diff / gfRadius;
        }
    }

    public float pfHhorizontal
    {
        get
        {
            return pvJoystickData.x;
        }
    }

    public float pfVertical
    {
        get
        {
            return pvJoystickData.y;
        }
    }

    //=============SerializeField================
    [SerializeField]    private Transform gtStick;
    [SerializeField]    private Canvas goCanvas;
    /// <summary>
    /// When false the stick stays where it was released, so pvJoystickData keeps reporting that
    /// last offset.
    /// </summary>
    [SerializeField]    private bool gbStickRet = true;
    
    //=============Private=======================
    private Vector3 gv3StartPosition;
    private float gfRadius;



    void Awake()
    {
        // A canvas set in the inspector is used as is; otherwise the nearest parent canvas is
        // found.
        if (goCanvas == null)
            goCanvas = GetComponentInParent<Canvas>();
        gv3StartPosition = gtStick.position;
        RectTransform lrtRT = transform as RectTransform;
        // Half the smaller scaled side: a 300 by 200 rect at canvas scale 0.5 gives 50.
        gfRadius = Mathf.Min(lrtRT.sizeDelta.x * goCanvas.transform.localScale.x, lrtRT.sizeDelta.y * goCanvas.transform.localScale.y) * 0.5f;
    }




    public void OnPointerDown(PointerEventData x_EventData)
    {
        vProcessStick(x_EventData);
    }

    public void OnDrag(PointerEventData x_EventData)
    {
        vProcessStick(x_EventData);
    }

    public void OnPointerUp(PointerEventData x_EventData)
    {
        if (gbStickRet)
            gtStick.position = gv3StartPosition;
    }

    private void vProcessStick(PointerEventData x_EventData)
    {
        if (goCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            // Overlay UI positions are screen pixels, so the pointer is compared with the rest
            // point directly; adding a Vector3 keeps the stick's original z.
            Vector3 lv3Diff = x_EventData.position - (Vector2)gv3StartPosition;
            lv3Diff = Vector3.ClampMagnitude(lv3Diff, gfRadius);
            gtStick.transform.position = gv3StartPosition + lv3Diff;
        }
        else if (goCanvas.renderMode == RenderMode.WorldSpace)
        {
            Camera lcamWorld = goCanvas.worldCamera;
            Ray lxRayScreen = lcamWorld.ScreenPointToRay(x_EventData.position);
            // The pointer ray meets the plane through the joystick along its forward axis, giving
            // the 3D point the stick follows.
            Plane lxPlane = new Plane(transform.forward, transform.position);
            float lfDist = 0;
            lxPlane.Raycast(lxRayScreen, out lfDist);
            Vector3 lv3PointInPlane = lxRayScreen.origin + lxRayScreen.direction * lfDist;
            Vector3 lv3Diff = lv3PointInPlane - gv3StartPosition;
            lv3Diff = Vector3.ClampMagnitude(lv3Diff, gfRadius);
            gtStick.transform.position = gv3StartPosition + lv3Diff;
        }
        else if (goCanvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            Camera lcamWorld = goCanvas.worldCamera;
            Ray lxRayScreen = lcamWorld.ScreenPointToRay(x_EventData.position);
            Plane lxPlane = new Plane(transform.forward, transform.position);
            float lfDist = 0;
            lxPlane.Raycast(lxRayScreen, out lfDist);
            Vector3 lv3PointInPlane = lxRayScreen.origin + lxRayScreen.direction * lfDist;
            Vector3 lv3Diff = lv3PointInPlane - gv3StartPosition;
            lv3Diff = Vector3.ClampMagnitude(lv3Diff, gfRadius);
            gtStick.transform.position = gv3StartPosition + lv3Diff;
        }
    }
}
