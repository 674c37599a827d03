using UnityEngine;

public class scpScoreCounter : MonoBehaviour {

    /// <summary>
    /// Vemos si el player pasa por la línea y hacemos incremento de la puntuación
    /// </summary>
    private void OnTriggerEnter(Collider x_Other) {
        // Only objects tagged Player add to the score, one point per trigger entry.
        if (x_Other.tag == kVars.SZ_Player)
        {
            calraNix.scpScoreManager.Instance.vAddScore(1);
        }
    }
}
