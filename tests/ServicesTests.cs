// Jobs `ads`, `store`, `settings-components`: the scripts over the plain ads and store stand-ins, and the settings components.
using System.Linq;
using calraNix;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void AdsSwitchOnAfterTheirDelayOnlyInThePubAppAndTheInterstitialShowsAfterItsOwn()
	{
		Host.Reset();
		var google = ServicesJobs.BuildAds(new Args(new[] { "ads-delay=3", "show-delay=2", "unit=U1", "devices=D1" })).GetComponent<EasyGoogleMobileAds>();
		// At 1.5 s the ads component is still off, but the interstitial is already set up with the
		// test devices and unit.
		Host.Frames(15, 0.1f);
		Assert.False(google.enabled);
		Assert.Equal(new[] { "interstitial test devices True [D1]", "interstitial prepare U1" }, Host.MobileLog);
		// By 3.5 s, past the 3 s delay, the component is on and the interstitial has been shown.
		Host.Frames(20, 0.1f);
		Assert.True(google.enabled);
		Assert.Equal("interstitial show U1", Host.MobileLog.Last());
		Host.Reset();
		google = ServicesJobs.BuildAds(new Args(new[] { "type=ePro", "ads-delay=1" })).GetComponent<EasyGoogleMobileAds>();
		Host.Frames(30, 0.1f);
		// The ePro type never switches ads on, even after the delay has passed.
		Assert.False(google.enabled);
	}

	[Fact]
	public void StoreListsTheConfiguredProductAndDeclinesPurchasesUnlessTheTestPays()
	{
		Host.Reset();
		scpMyStoreClass store = ServicesJobs.BuildStore(new Args(new[] { "app=game" }));
		// No store exists until the object is activated.
		Assert.Null(Host.StoreOf(store));
		store.gameObject.SetActive(true);
		IStoreController c = Host.StoreOf(store);
		Product p = Assert.Single(c.products.all);
		Assert.Equal(("game", "game_google", ProductType.NonConsumable), (p.definition.id, p.definition.storeSpecificId, p.definition.type));
		c.InitiatePurchase(p);
		// Without a paid purchase queued, the purchase is declined and no receipt is set.
		Assert.False(p.hasReceipt);
		Host.StorePaysNextPurchase("game");
		c.InitiatePurchase(p);
		Assert.True(p.hasReceipt);
		Assert.Equal(ProductType.Consumable, Host.StoreOf(new MyIAPManager()).products.WithID("i_hate_traffic_jams").definition.type);
		// The store log records the whole order of calls, including the second manager's own
		// initialization.
		Assert.Equal(new[] { "initialize game", "purchase game declined", "purchase game paid, complete", "initialize i_hate_traffic_jams" }, Host.StoreLog);
	}

	[Fact]
	public void SettingsSurviveInstantiateAndTheSceneComponentsDoTheirPart()
	{
		Host.Reset();
		// Instantiate copies the serialized settings, so the achievement and the empty pack list
		// must survive the copy.
		GameObject copy = Object.Instantiate(ServicesJobs.BuildSettings(new Args(new[] { "achievements=A:5", "packs=" })));
		Assert.Equal(5, copy.GetComponent<scpAchievementUnlocker>().paxAchievements.Single().iScoreToUnlock);
		Assert.Empty(copy.GetComponent<scpInAppPurchaser>().coinPacks);
		Assert.NotNull(GameObject.Find("Enemy").GetComponent<CharacterController>());
		Assert.Same(GameObject.Find("Skins").GetComponent<scpSkins>(), Singleton<scpSkins>.Instance);
		string logged = null;
		Application.logMessageReceived += (text, stack, type) => logged = text;
		// Leaving the trigger logs the name of the collider that left.
		Host.Trigger("OnTriggerExit", GameObject.Find("NextCarTrigger"), new GameObject("Car_3").AddComponent<BoxCollider>());
		Assert.Equal("Car_3", logged);
	}
}
