// Jobs `ads`, `store`, `settings-components`: the ads and purchasing scripts over their plain stand-ins (never paid), and the calraNix settings components.
using System;
using System.Linq;
using System.Reflection;
using calraNix;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Example
{
	/// <summary>
	/// Three jobs add calraNix components to inactive GameObjects, set their private fields through
	/// Inspector.Set, then activate the objects so the components wake with the configured values.
	/// `ads` runs the ads components once per app type, stepping time and printing each change of
	/// the ads component's enabled flag and each new Host.MobileLog entry. `store` wakes a
	/// purchasing listener and replays purchases through the IStoreController that Host.StoreOf
	/// returns, reading each outcome from Host.StoreLog. `settings-components` builds the
	/// game-services object, duplicates it, prints both, then tries trigger exits, a destroyed
	/// singleton and an empty coin-pack list.
	/// </summary>
	public static class ServicesJobs
	{
		// The ads object: scpActivateAds (its EasyGoogleMobileAds field left empty) and the interstitial.
		public static GameObject BuildAds(Args a, string type = null)
		{
			GameObject ads = Host.Inactive("Ads");
			var activate = ads.AddComponent<scpActivateAds>();
			// An explicit type argument takes precedence over the `type` option. A name TryParse
			// rejects falls back to ePub instead of throwing, so "eX" builds an ePub object.
			Inspector.Set(activate, "geAdsType", Enum.TryParse(type ?? a.Str("type", "ePub"), out scpActivateAds.E_AdsType t) ? t : scpActivateAds.E_AdsType.ePub);
			Inspector.Set(activate, "gfDelay_s", a.Float("ads-delay", 10f));
			var inter = ads.AddComponent<scpAdsIntersticial>();
			Inspector.Set(inter, "gaszTestDevicesId", a.Str("devices", "TEST-DEVICE-1,TEST-DEVICE-2").Split(','));
			Inspector.Set(inter, "gfDelay_s", a.Float("show-delay", 5f));
			Inspector.Set(inter, "gszAdUnitId", a.Str("unit", "ca-app-pub-0000000000/1111111111"));
			// Every field is set while the object is inactive, so anything the two components read
			// when they wake already holds these values.
			ads.SetActive(true);
			return ads;
		}

		[Job("ads")]
		static void Ads(Args a)
		{
			// Runs two passes, the chosen type first and then the other of ePub and ePro. Any
			// value other than "ePro" gets ePro as its second pass: "ePub" runs ePub then ePro,
			// "ePro" runs ePro then ePub, and an unparsable "eX" runs as ePub and then ePro.
			foreach (string type in new[] { a.Str("type", "ePub"), a.Str("type", "ePub") == "ePro" ? "ePub" : "ePro" })
			{
				Host.Reset();
				var google = BuildAds(a, type).GetComponent<EasyGoogleMobileAds>();
				Console.WriteLine("app type " + type + " (scpActivateAds' ads field left empty in the inspector):");
				int seen = 0;
				// on starts as null, and a null bool? never equals a bool, so the first step
				// always prints. After that, a line appears only when enabled changes.
				bool? on = null;
				while (Time.time < a.Float("seconds", 12f))
				{
					Host.Step(0.1f);
					if (on != google.enabled) Console.WriteLine($"  t={Time.time:F1}s ads component enabled: {(on = google.enabled)}");
					// seen keeps its value across steps, so each MobileLog entry is printed
					// exactly once, stamped with the time of the step in which it appeared.
					for (; seen < Host.MobileLog.Count; seen++) Console.WriteLine($"  t={Time.time:F1}s {Host.MobileLog[seen]}");
				}
				Console.WriteLine("  interstitial still loaded: " + EasyGoogleMobileAds.GetInterstitialManager().IsInterstitialReady);
			}
		}

		// The store object as the scene holds it, not woken yet: SetActive(true) runs Awake, which initializes the store.
		public static scpMyStoreClass BuildStore(Args a)
		{
			GameObject go = Host.Inactive("Store");
			var store = go.AddComponent<scpMyStoreClass>();
			Inspector.Set(store, "gszAppName", a.Str("app", "i_hate_traffic_jams"));
			Inspector.Set(store, "gszPublicKey", a.Str("key", "TEST-PUBLIC-KEY"));
			return store;
		}

		[Job("store")]
		static void Store(Args a)
		{
			scpMyStoreClass store = BuildStore(a);
			// This check runs before SetActive(true), so the line shows whether the store was
			// initialized before the object woke.
			Console.WriteLine("before the scene wakes scpMyStoreClass: " + (Host.StoreOf(store) == null ? "store not initialized" : "initialized"));
			store.gameObject.SetActive(true);
			Buy("scpMyStoreClass", store, a.Str("buy", "coins_100"));
			Buy("MyIAPManager", new MyIAPManager(), "");
		}

		// The player buys each listed product, then an unknown one; the store log tells what the stand-in answered.
		static void Buy(string who, IStoreListener listener, string unknown)
		{
			// At this point the last StoreLog entry is read as the listener's initialization
			// result. seen then advances one entry per InitiatePurchase, so Buy relies on each
			// purchase adding exactly one entry. With five entries, seen starts at 4, and the
			// first purchase reads entry 5.
			int seen = Host.StoreLog.Count - 1;
			IStoreController c = Host.StoreOf(listener);
			Console.WriteLine(who + ": " + Host.StoreLog[seen++]);
			foreach (Product p in c.products.all)
			{
				Console.WriteLine($"  product {p.definition.id} ({p.definition.type}), Google Play id {p.definition.storeSpecificId}, available {p.availableToPurchase}");
				c.InitiatePurchase(p);
				Console.WriteLine($"  buy {p.definition.id}: {Host.StoreLog[seen++]}, receipt: {p.hasReceipt}");
			}
			// An empty string skips the unknown-product purchase, which is how the MyIAPManager
			// pass avoids it.
			if (unknown == "") return;
			c.InitiatePurchase(unknown);
			Console.WriteLine($"  mistake: buy unknown {unknown}: {Host.StoreLog[seen]}");
		}

		// The game-services object with its settings, and the small scene components.
		public static GameObject BuildSettings(Args a)
		{
			GameObject services = Host.Inactive("GameServices");
			// Pairs are split on ',' and then on ':'. The default gives three achievements: Rookie
			// at 100, Racer at 500 and Legend at 2000. A pair without ':' throws at p[1], and a
			// score that is not a number throws FormatException.
			services.AddComponent<scpAchievementUnlocker>().paxAchievements = a.Str("achievements", "Rookie:100,Racer:500,Legend:2000").Split(',').Select(s => s.Split(':'))
				.Select(p => new scpAchievementUnlocker.X_ScoreAchievement { szAchievementName = p[0], iScoreToUnlock = int.Parse(p[1]) }).ToArray();
			services.AddComponent<scpAdDisplayer>();
			var iap = services.AddComponent<scpInAppPurchaser>();
			// The is-pattern binds packs, and an empty value skips the assignment, leaving
			// coinPacks as the component set it itself. The last build in Settings passes "packs="
			// to reach that branch.
			if (a.Str("packs", "coins_100:0.99:100,coins_500:3.99:500") is string packs && packs != "")
				iap.coinPacks = packs.Split(',').Select(s => s.Split(':')).Select(p => new scpInAppPurchaser.CoinPack { productName = p[0], priceString = p[1], coinValue = int.Parse(p[2]) }).ToArray();
			services.AddComponent<scpScoreReporter>().pszLeaderboardName = a.Str("leaderboard", "Score");
			services.AddComponent<scpScreenshotSharer>().shareMessage = a.Str("message", "I scored [score] in Traffic Race!");
			services.SetActive(true);
			Inspector.Set(new GameObject("Banner").AddComponent<scpAutoFade>(), "gfDelay_s", a.Float("fade", 2f));
			new GameObject("Enemy").AddComponent<scpEnemyActions>();
			new GameObject("Skins").AddComponent<scpSkins>();
			GameObject next = new GameObject("NextCarTrigger");
			next.AddComponent<BoxCollider>().isTrigger = true;
			next.AddComponent<scpNextCar>();
			// One 0.02 s step lets the components added outside the services object run their
			// first frame before Settings reads them.
			Host.Step(0.02f);
			return services;
		}

		[Job("settings-components")]
		static void Settings(Args a)
		{
			GameObject services = BuildSettings(a);
			// Instantiate produces a "(Clone)" copy, and the loop prints it next to the original,
			// showing which settings carry over to the copy.
			GameObject copy = UnityEngine.Object.Instantiate(services);
			foreach (GameObject go in new[] { services, copy })
			{
				Console.WriteLine(go.name + ":");
				var ach = go.GetComponent<scpAchievementUnlocker>();
				Console.WriteLine("  achievements (disabled " + ach.pbDisable + "): " + string.Join(", ", ach.paxAchievements.Select(x => x.szAchievementName + " at " + x.iScoreToUnlock)));
				var iap = go.GetComponent<scpInAppPurchaser>();
				Console.WriteLine("  coin packs: " + iap.coinPacks.Length + " " + string.Join(", ", iap.coinPacks.Select(p => p.productName + " " + p.priceString + " = " + p.coinValue)) + "; remove ads: " + iap.removeAds);
				Console.WriteLine("  leaderboard: " + go.GetComponent<scpScoreReporter>().pszLeaderboardName + "; share " + go.GetComponent<scpScreenshotSharer>().screenshotFilename + " \"" + go.GetComponent<scpScreenshotSharer>().shareMessage + "\"; ad displayer: " + (go.GetComponent<scpAdDisplayer>() != null));
			}
			Console.WriteLine("Enemy's CharacterController (required by scpEnemyActions): " + (GameObject.Find("Enemy").GetComponent<CharacterController>() != null));
			Console.WriteLine("Singleton<scpSkins>.Instance: " + Singleton<scpSkins>.Instance?.name);
			GameObject next = GameObject.Find("NextCarTrigger");
			foreach (string car in a.Str("leaving", "Car_07:tgCar,Truck_02:Untagged").Split(','))
			{
				var other = new GameObject(car.Split(':')[0]) { tag = car.Split(':')[1] }.AddComponent<BoxCollider>();
				Console.Write(other.name + " (" + other.tag + ") leaves the next-car trigger, scpNextCar logs: ");
				// Console.Write leaves the line open, so whatever the trigger produces follows on
				// the same line.
				Host.Trigger("OnTriggerExit", next, other);
			}
			var data = new Data { Tag = a.Str("tag", "tgCar"), IconSprite = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), Vector2.zero) };
			Console.WriteLine("Data (minimap icon of a tag): tag " + data.Tag + ", icon " + data.IconSprite.rect.width + "x" + data.IconSprite.rect.height);
			UnityEngine.Object.Destroy(GameObject.Find("Skins"));
			// Object.Destroy takes effect only at the end of the frame, so this step must run
			// before Instance is checked again.
			Host.Step(0.02f);
			Console.WriteLine("mistake: skins object destroyed, Singleton<scpSkins>.Instance is null: " + (Singleton<scpSkins>.Instance == null));
			Host.Reset();
			// After Reset, a fresh settings object is built with an empty packs value.
			// FindObjectOfType then finds that object's purchaser.
			BuildSettings(new Args(new[] { "packs=" }));
			Console.WriteLine("mistake: coin packs left empty in the inspector: " + UnityEngine.Object.FindObjectOfType<scpInAppPurchaser>().coinPacks.Length + " packs (an empty array, not null)");
		}
	}
}
