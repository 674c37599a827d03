// Fills a gap for its callers (scpOnActivated): a health bar whose filled Image shows currentHp / maxHp.
using UnityEngine;
using UnityEngine.UI;

public class HealthBarBottle : MonoBehaviour
{
    public float currentHp = 100f;
    public float maxHp = 100f;
    [SerializeField]
    private Image guiimFill;         // Filled image, fillAmount = currentHp / maxHp
    [SerializeField]
    private Transform gtCritical;    // Shown while the bar is critical
    private bool gbReCalculate = false;

    void Update()
    {
        // Only a bar switched on by vReCalculate follows currentHp every frame.
        if (gbReCalculate)
        {
            vRedraw(currentHp);
        }
    }

    public void vRedraw(float f_Hp)
    {
        currentHp = f_Hp;
        guiimFill.fillAmount = Mathf.Clamp01(currentHp / maxHp);
    }

    public void vShowCritical(bool b_Show)
    {
        kVars.vSetActive(gtCritical, b_Show);
    }

    public void vReCalculate(bool b_On)
    {
        gbReCalculate = b_On;
        vRedraw(currentHp);
    }
}
