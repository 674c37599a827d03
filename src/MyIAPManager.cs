/*
 * Registers one consumable product with Unity IAP, under separate Google Play and Mac App Store
 * ids formed by suffixing SZ_AppName, and starts initialization from the constructor with itself
 * as listener. The controller and extensions arrive later in OnInitialized, and every purchase is
 * reported Complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class MyIAPManager : IStoreListener
{
    private const string SZ_AppName    = "i_hate_traffic_jams";
 
	private IStoreController controller;
	private IExtensionProvider extensions;	

    public MyIAPManager()
    {
   		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
 
   		builder.AddProduct(SZ_AppName, ProductType.Consumable, new IDs {
   			{SZ_AppName + "_google", GooglePlay.Name },
   			{SZ_AppName + "_mac"   , MacAppStore.Name}
   		});
   		UnityPurchasing.Initialize(this, builder);
   	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller	= controller;
        this.extensions = extensions;
	}
	
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {        
        // Complete tells Unity IAP the purchase is finished, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
    }
}
