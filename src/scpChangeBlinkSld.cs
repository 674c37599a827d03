/*
 * Blinks a UI image until a slider is moved, then restores the image and starts the race. Each
 * OnEnable recaptures the starting scale and color, clears gbChanged and schedules vShake one
 * second later. The coroutine alternates the look every gfDelay_s seconds and compares the slider
 * with the value it read at the start. Once the value differs, vRun fires one second later.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class scpChangeBlinkSld : MonoBehaviour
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
	private bool gbChanged;

	[SerializeField]
	private Vector3 gv3LocalScaleIni = Vector3.zero;

	[SerializeField]
	private Vector3 gv3LocalScale = Vector3.zero;

	[SerializeField]
	private Color gcColorNew = Color.red;

	[SerializeField]
	private float gfDelay_s = 1f;

	private void Start()
	{
	}

	private void OnEnable()
	{
		vSetup();
		Invoke("vShake", 1f);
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
		// Clearing the flag on every enable lets the loop run again after the object is
		// re-enabled.
		gbChanged = false;
	}

	public void vShake()
	{
		Timing.RunCoroutine(ieReScale(gfDelay_s, gv3LocalScaleIni, gv3LocalScale), gameObject.GetInstanceID(), sz_CrAScale);
	}

	private IEnumerator<float> ieReScale(float f_Delay_s, Vector3 v3_ScaleIni, Vector3 v3_Scale)
	{
		float fSldValue = guislSldr.value;
		int iCont = 0;
		while (!gbChanged)
		{
			grtTarget.localScale = ((!kVars.bIsPar(iCont)) ? v3_ScaleIni : v3_Scale);
			gscImage.color = ((!kVars.bIsPar(iCont)) ? gcColorOld : gcColorNew);
			yield return Timing.WaitForSeconds(f_Delay_s);
			iCont++;
			// The check runs only after each wait, so any change, however small, ends the loop
			// within one gfDelay_s. guislSldr has no fallback lookup and must be assigned.
			gbChanged = fSldValue != guislSldr.value;
		}
		grtTarget.localScale = v3_ScaleIni;
		gscImage.color = gcColorOld;
		Invoke("vRun", 1f);
	}

	private void vRun()
	{
		kVars.vResetValues();
		kVars.vSetSprings(E_MotionType.eCar);
		kVars.peGameState = kVars.E_GameState.eRaceOn;
	}
}
