/*
 * Hides its own GameObject through kVars.vSetActive when vOff runs.
 */
using UnityEngine;

public class scpBtOff : MonoBehaviour
{
	private void Start()
	{
	}

	public void vOff()
	{
		kVars.vSetActive(transform, false);
	}
}
