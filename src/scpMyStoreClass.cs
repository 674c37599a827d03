/*
 * Starts Unity IAP in Awake for one non-consumable product named gszAppName, with Google Play and
 * Mac App Store ids formed by suffixing that name, and passes gszPublicKey to the Google Play
 * configuration. Its listener callbacks keep nothing, and every purchase is reported Complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class scpMyStoreClass : MonoBehaviour , IStoreListener
{
	/// <summary>
	/// Questa classe è utilizzata per acquisti in-app.
	/// MA nn gestisce google ads
	/// </summary>
	[SerializeField]
	private string		gszAppName		= "i_hate_traffic_jams";
	[SerializeField]
	private	string		gszPublicKey	= "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	// Use this for initialization
	void Awake () 
	{
		vBuilderConfig();
	}
	
	/// <summary>
	/// Builde il sistema di pagamento
	/// </summary>
	void	vBuilderConfig()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		builder.AddProduct(gszAppName, ProductType.NonConsumable, new IDs()
		                  {
							  { gszAppName + "_google",	GooglePlay.Name},
							  { gszAppName + "_mac",	MacAppStore.Name}
		                  });
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(gszPublicKey);
		
		UnityPurchasing.Initialize(this, builder);
	}
	#region IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
	}
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }
    /// <summary>
    /// Complete tells Unity IAP the purchase is finished and need not be delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {        
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
    }
	#endregion
} 
