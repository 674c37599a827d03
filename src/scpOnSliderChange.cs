/*
 * Hides a set of objects while a slider is pressed or changing and shows them again when the
 * pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class scpOnSliderChange : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IEventSystemHandler
{
	[SerializeField]
	private Slider guislSlider;

	[SerializeField]
	private Transform[] gatObjs;

	public void Start()
	{
		if (guislSlider == null)
		{
			guislSlider = GetComponent<Slider>();
		}
	}

	public void OnPointerUp(PointerEventData e_EvData)
	{
		vObjsVisible(true);
	}

	public void OnPointerDown(PointerEventData e_EvData)
	{
		vObjsVisible(false);
	}

	public void OnPointerSelect(PointerEventData e_EvData)
	{
		Debug.Log(name + " Select");
	}

	public void OnPointerEnter(PointerEventData e_EvData)
	{
		Debug.Log(name + " Enter");
	}

	public void vValueChangeCheck()
	{
		vObjsVisible(false);
	}

	private void vObjsVisible(bool b_On)
	{
		// Pressing hides gatObjs and releasing shows them again. vValueChangeCheck only hides
		// them, so a value change with no later pointer release leaves them hidden.
		foreach (Transform tObj in gatObjs)
		{
			kVars.vSetActive(tObj, b_On);
		}
	}
}
