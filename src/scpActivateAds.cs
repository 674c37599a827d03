using UnityEngine;

/// <summary>
/// The ads component starts disabled and is only switched on after a delay.
/// </summary>
[RequireComponent(typeof(EasyGoogleMobileAds))]

public class scpActivateAds : MonoBehaviour
{
	/// <summary>
	/// Cambiare le pubblicità anche googles mobile ADS che differenziano lite da Pro a livello di nome
	/// specie di id di gioco
	/// </summary>
	[System.Serializable]
	public enum E_AdsType
	{
	    ePub	,
		ePro
	}
    [SerializeField]
	private E_AdsType geAdsType;
 	//riferimento ai Google mobile ADS
 	[SerializeField]
 	private EasyGoogleMobileAds gscGoogleAds 	= null;
	[SerializeField]
	[Range(1,60f)]
	private float				gfDelay_s		= 10f;
	private void		Start()
	{
   		if (gscGoogleAds == null)
   		{
   			gscGoogleAds = GetComponent<EasyGoogleMobileAds>();
   		}
   		// Disabled at once so that no ad loads during the first gfDelay_s seconds.
   		gscGoogleAds.enabled	= false;
   				
   		// Invoke finds the method by name, so renaming vActivateGoogleAds breaks this call without
   		// any compile error.
   		Invoke("vActivateGoogleAds", gfDelay_s);
	}
	
	/// <summary>
	/// attiva i Google mobileADS se il tipo di app è PUB
	/// </summary>
	private void		vActivateGoogleAds()
	{
		gscGoogleAds.enabled	= (geAdsType == E_AdsType.ePub);
	}
}
