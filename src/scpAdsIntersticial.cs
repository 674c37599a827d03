/*
 * Shows one interstitial ad a set time after the object starts. Start registers the test devices
 * and requests an ad for gszAdUnitId, then schedules the show call after gfDelay_s seconds. Both
 * steps catch and log any exception, so an ad failure only writes a log line.
 */
using UnityEngine;
/// <summary>
/// Pub Intersticial
/// </summary>
public class scpAdsIntersticial : MonoBehaviour 
{
	[SerializeField]
	private	string[] gaszTestDevicesId;
    [SerializeField]
    [Range(1f, 300f)]
    private float       gfDelay_s = 5f;
    [SerializeField]
    private string      gszAdUnitId  = string.Empty;

    void Start ()
	{		
        vSetupIntersticial();		

        // Invoke finds the method by its name string, so renaming vShowIntersticial silently stops
        // the ad.
        Invoke("vShowIntersticial", gfDelay_s);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	private 	void	vSetupIntersticial()
	{
        try
        {
            EasyGoogleMobileAds.GetInterstitialManager().SetTestDevices(true, gaszTestDevicesId);
            EasyGoogleMobileAds.GetInterstitialManager().PrepareInterstitial(gszAdUnitId);           
        }
        catch (System.Exception xE)
        {            
            Debug.Log(name + " : " + xE.ToString());
        }

    }

    private	void        vShowIntersticial()
    {
        try
        {
            EasyGoogleMobileAds.GetInterstitialManager().ShowInterstitial();            
        }
        catch (System.Exception xE)
        {
            Debug.Log(name + " : " + xE.ToString());
        }
    }
}
