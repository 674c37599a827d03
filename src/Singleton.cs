// Fills a gap for its callers: base of the scene-wide components (scpPath, scpSoundManager, ...), reached as Singleton<T>.Instance.
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T gscInstance;

    /// <summary>
    /// The T in the scene. A destroyed one compares equal to null, so it is looked up again.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (gscInstance == null)
            {
                gscInstance = FindObjectOfType<T>();
            }
            return gscInstance;
        }
    }
}
