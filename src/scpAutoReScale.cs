/*
 * Flashes a UI image by switching its RectTransform scale and Image color back and forth a set
 * number of times, then puts both back. Start records the starting scale and color in vSetup. Two
 * seconds later vShake hands the ieReScale coroutine to the MovementEffects Timing scheduler.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class scpAutoReScale : MonoBehaviour
{
	private const string sz_CrAScale = "CrAScale";

	[SerializeField]
	private RectTransform grtTarget;

	[SerializeField]
	private Image gscImage;

	[SerializeField]
	private Color gcColorOld;

	[SerializeField]
	private Vector3 gv3LocalScaleIni = Vector3.zero;

	[SerializeField]
	private Vector3 gv3LocalScale = Vector3.zero;

	[SerializeField]
	private Color gcColorNew = Color.red;

	[SerializeField]
	private float gfDelay_s = 1f;

	[SerializeField]
	[Range(1f, 30f)]
	private int giNum = 3;

	private void Start()
	{
		vSetup();
		// Invoke looks the method up by name, so renaming vShake silently stops the flash.
		Invoke("vShake", 2f);
	}

	private void vSetup()
	{
		if (grtTarget == null)
		{
			grtTarget = gameObject.GetComponent<RectTransform>();
		}
		if (gscImage == null)
		{
			gscImage = gameObject.GetComponent<Image>();
		}
		gv3LocalScaleIni = grtTarget.localScale;
		gcColorOld = gscImage.color;
	}

	public void vShake()
	{
		Timing.RunCoroutine(ieReScale(gfDelay_s, giNum, gv3LocalScaleIni, gv3LocalScale), gameObject.GetInstanceID(), sz_CrAScale);
	}

	private IEnumerator<float> ieReScale(float f_Delay_s, int i_Num, Vector3 v3_ScaleIni, Vector3 v3_Scale)
	{
		int iCont = 0;
		// With giNum 3 and gfDelay_s 1, steps 0, 1 and 2 each hold for one second. The restore
		// below then runs about three seconds after vShake.
		while (iCont < i_Num)
		{
			grtTarget.localScale = ((!kVars.bIsPar(iCont)) ? v3_ScaleIni : v3_Scale);
			gscImage.color = ((!kVars.bIsPar(iCont)) ? gcColorOld : gcColorNew);
			yield return Timing.WaitForSeconds(f_Delay_s);
			iCont++;
		}
		grtTarget.localScale = v3_ScaleIni;
		gscImage.color = gcColorOld;
	}
}
