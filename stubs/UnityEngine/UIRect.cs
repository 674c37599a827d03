// Stand-in for the Unity engine (UnityEngine): RectTransform, Canvas and RenderMode, written from the scripts' calls.
namespace UnityEngine
{
    // How a canvas is shown: over the screen, in front of a camera, or as an object in the world.
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    // A Transform with a UI rectangle; the anchored position is kept as localPosition x,y.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    // Root of a UI tree: how it is shown and, when not an overlay, through which camera.
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
    }
}
