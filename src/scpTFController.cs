/*
 * Lights one colour group of a traffic light. The renderers of the current mode's group get that
 * mode's material, and the other groups get the eNone material.
 */
using UnityEngine;

public class scpTFController : MonoBehaviour
{
	[SerializeField]
	private Renderer[] gascRndrGreens;

	[SerializeField]
	private Renderer[] gascRndrYellows;

	[SerializeField]
	private Renderer[] gascRndrReds;

	[SerializeField]
	private kVars.E_ModeTL geTLMode;

	[SerializeField]
	private Material[] gamtMats;

	private void Start()
	{
		vSetModeTL(kVars.E_ModeTL.eNone);
	}

	private void Update()
	{
	}

	public void vSetModeTL(kVars.E_ModeTL e_NewTL)
	{
		// A repeated mode returns early, so if the serialized mode is already eNone, Start leaves
		// the materials untouched.
		if (geTLMode == e_NewTL)
		{
			return;
		}
		geTLMode = e_NewTL;
		// gamtMats is indexed by the enum value; for example, eRed lights the red renderers with
		// gamtMats[(int)eRed].
		int iMatId = (int)geTLMode;
		for (int i = 0; i < gascRndrGreens.Length; i++)
		{
			gascRndrGreens[i].material = ((geTLMode != kVars.E_ModeTL.eGreen) ? gamtMats[(int)kVars.E_ModeTL.eNone] : gamtMats[iMatId]);
		}
		for (int j = 0; j < gascRndrYellows.Length; j++)
		{
			gascRndrYellows[j].material = ((geTLMode != kVars.E_ModeTL.eYellow) ? gamtMats[(int)kVars.E_ModeTL.eNone] : gamtMats[iMatId]);
		}
		for (int k = 0; k < gascRndrReds.Length; k++)
		{
			gascRndrReds[k].material = ((geTLMode != kVars.E_ModeTL.eRed) ? gamtMats[(int)kVars.E_ModeTL.eNone] : gamtMats[iMatId]);
		}
	}
}
