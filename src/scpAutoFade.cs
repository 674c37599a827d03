using UnityEngine;

/// <summary>
/// Auto hide after delay
/// </summary>
public class scpAutoFade : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class reads these fields.
    /// </summary>
    [SerializeField]
    private float gfDelay_s = 2.0f;
    [SerializeField]
    private bool gbShowed = false;
}
