/*
 * Activates one street event out of gascStreetEvs at a given route distance and exposes the
 * selected event's state. vStartStreetEv switches all scenery on, picks the index and sets the
 * global speed limit. It then enables only the chosen event and sets it and the tachometer up with
 * the distance. The public properties read from whichever event giSEvsId points at. Start clears
 * the event icon and registers this transform with the off-screen indicator.
 */
using Greyman;
using UnityEngine;

public class scpStreetEvs : MonoBehaviour
{
	private const string SZ_CrDayNigth = "CrDayNigth";

	[SerializeField]
	private Transform[] gatScenary;

	[SerializeField]
	private scpOnActivated[] gascStreetEvs;

	[SerializeField]
	private int giSEvsId;

	[SerializeField]
	private int[] gaiSLimitsIds;

	[SerializeField]
	private Camera gscCam;

	[Header("Tachometer")]
	[SerializeField]
	private scpTachometer gscTacho;

	[Header("Screen Indicator")]
	[SerializeField]
	private OffScreenIndicator gscOffScreenArrow;

	[SerializeField]
	private int giIndicator;

	public int piCoins => gascStreetEvs[giSEvsId].piCoins;

	public kVars.E_ModeTL peTLMode => gascStreetEvs[giSEvsId].peTLMode;

	public kVars.E_StEvsStatus peStatus => gascStreetEvs[giSEvsId].peStatus;

	public bool pbIsOpen
	{
		get
		{
			if (gascStreetEvs[giSEvsId].peStatus != kVars.E_StEvsStatus.eMed)
			{
				return gascStreetEvs[giSEvsId].peStatus == kVars.E_StEvsStatus.eEnded;
			}
			return true;
		}
	}

	public Vector3 pv3MovTimers => gascStreetEvs[giSEvsId].pv3MovTimers;

	private void Start()
	{
		Singleton<scpSetStEvIcon>.Instance.vSetIcon(kVars.E_StEvType.eNone);
		vOSASetTarget(transform);
	}

	private void Update()
	{
	}

	public void vStartStreetEv(int i_Id, float f_Pk_m)
	{
		for (int i = 0; i < gatScenary.Length; i++)
		{
			gatScenary[i].gameObject.SetActive(true);
		}
		// Id 0 keeps event 0. Id -1 draws from 1 to Length-1, because the integer Random.Range
		// excludes its max. Any other id is clamped into 1..Length-1, so only an explicit 0
		// selects event 0.
		giSEvsId = i_Id switch
		{
			0 => 0, 
			-1 => Random.Range(1, gascStreetEvs.Length), 
			_ => Mathf.Clamp(i_Id, 1, gascStreetEvs.Length - 1), 
		};
		// This is the default limit, lowered to 25 when the chosen index is listed in
		// gaiSLimitsIds.
		kVars.piSpeedLimit_Kmh = kVars.I_SpLIMIT_Kmh;
		for (int j = 0; j < gaiSLimitsIds.Length; j++)
		{
			if (gaiSLimitsIds[j] == giSEvsId)
			{
				kVars.piSpeedLimit_Kmh = 25;
				break;
			}
		}
		for (int k = 0; k < gascStreetEvs.Length; k++)
		{
			if (k == giSEvsId)
			{
				kVars.vSetActive(gascStreetEvs[k].transform, true);
				gascStreetEvs[k].vSetup(f_Pk_m);
				gscTacho.vSetStEv(f_Pk_m);
			}
			else
			{
				kVars.vSetActive(gascStreetEvs[k].transform, false);
			}
		}
	}

	public scpOnActivated scGetStEvent()
	{
		return gascStreetEvs[giSEvsId];
	}

	public bool bIsProhibited()
	{
		return gascStreetEvs[giSEvsId].bIsProhibited();
	}

	private void vOSASetTarget(Transform t_Target)
	{
		if (t_Target)
		{
			gscOffScreenArrow.AddIndicator(t_Target, giIndicator);
		}
	}

	private void vOSARemoveTarget(Transform t_Target)
	{
		if (t_Target)
		{
			gscOffScreenArrow.RemoveIndicator(t_Target);
		}
	}
}
