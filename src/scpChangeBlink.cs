/*
 * Blinks the attached UI Image giNum times, swapping between its starting scale and color and the
 * configured gv3LocalScale and gcColorNew, then leaves it as it began. Start records the starting
 * values through vSetup and schedules vShake two seconds later. vShake passes ieReScale to the
 * Timing scheduler.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class scpChangeBlink : MonoBehaviour
{
	private const string sz_CrAScale = "CrAScale";

	[SerializeField]
	private Slider guislSldr;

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
		// These captured values are what ieReScale falls back to, so vSetup has to run before
		// vShake.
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
		while (iCont < i_Num)
		{
			// On steps where kVars.bIsPar(iCont) is true the alternate pair is used. gv3LocalScale
			// defaults to zero, so unless it is set in the inspector the image shrinks to nothing
			// on those steps.
			grtTarget.localScale = ((!kVars.bIsPar(iCont)) ? v3_ScaleIni : v3_Scale);
			gscImage.color = ((!kVars.bIsPar(iCont)) ? gcColorOld : gcColorNew);
			yield return Timing.WaitForSeconds(f_Delay_s);
			iCont++;
		}
		// Restoring after the loop keeps the image from ending on an alternate step.
		grtTarget.localScale = v3_ScaleIni;
		gscImage.color = gcColorOld;
	}
}
