/*
 * Turns pointer presses and drags on a UI element into a two-axis stick value. Each press or drag
 * moves the stick toward the pointer, clamped within a radius of its position at Start. Release
 * snaps it back, and horizontal and vertical report its offset divided by that radius.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Vector2 joystickData
    {
        get
        {
            // Clamping keeps x and y between -1 and 1; a stick 30 units right with radius 60 reads
            // (0.5, 0).
            Vector3 diff = stick.position - startPosition;
            return diff / radius;
        }
    }

    public float horizontal
    {
        get
        {
            return joystickData.x;
        }
    }

    public float vertical
    {
        get
        {
            return joystickData.y;
        }
    }

    public Transform stick;

    private Vector3 startPosition;
    private float radius;
    private Canvas canvas;

    void Start()
    {
        canvas = GetComponentInParent<Canvas>();
        startPosition = stick.position;
        RectTransform rt = transform as RectTransform;
        // Half the smaller side scaled by the canvas: a 200 by 120 rect at scale 1 gives 60.
        radius = Mathf.Min(rt.sizeDelta.x * canvas.transform.localScale.x, rt.sizeDelta.y * canvas.transform.localScale.y) * 0.5f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ProcessStick(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        ProcessStick(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        stick.position = startPosition;
    }

    void ProcessStick(PointerEventData evnt)
    {
        if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            // Overlay UI positions are screen pixels, so the pointer is compared with the start
            // point directly.
            Vector2 diff = evnt.position - (Vector2)startPosition;

            diff = Vector3.ClampMagnitude(diff, radius);
            stick.transform.position = (Vector2)startPosition + diff;
        }
        if (canvas.renderMode == RenderMode.WorldSpace)
        {
            Camera worldCam = canvas.worldCamera;
            Ray screenRay = worldCam.ScreenPointToRay(evnt.position);
            // The pointer's screen ray meets the plane through the joystick along its forward
            // axis, giving the 3D point the stick follows.
            Plane p = new Plane(transform.forward, transform.position);
            float distance = 0;
            p.Raycast(screenRay, out distance);
            Vector3 pointInPlane = screenRay.origin + screenRay.direction * distance;
            Vector3 diff = pointInPlane - startPosition;

            diff = Vector3.ClampMagnitude(diff, radius);
            stick.transform.position = startPosition + diff;
        }
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            Camera worldCam = canvas.worldCamera;
            Ray screenRay = worldCam.ScreenPointToRay(evnt.position);
            Plane p = new Plane(transform.forward, transform.position);
            float distance = 0;
            p.Raycast(screenRay, out distance);
            Vector3 pointInPlane = screenRay.origin + screenRay.direction * distance;
            Vector3 diff = pointInPlane - startPosition;

            diff = Vector3.ClampMagnitude(diff, radius);
            stick.transform.position = startPosition + diff;
        }
    }
}
