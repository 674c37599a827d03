/*
 * Destroys its own GameObject gfDelay_s seconds after Start.
 */
using UnityEngine;

public class scpAutoDestroy : MonoBehaviour
{
    [SerializeField]
    private float gfDelay_s = 5.0f;

    // Destroy after a delay
    void Start()
    {
        Destroy(gameObject, gfDelay_s);
    }
}
