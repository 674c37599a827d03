using UnityEngine;
using System;

namespace calraNix
{
	public class scpInAppPurchaser : MonoBehaviour
	{

		// A entry contains the product name e.g. "coin_package_01" and the coin corrensponding to this entry e.g. 100
		[Serializable]
		public struct CoinPack
		{
			public string productName;
			public string priceString;
			public int coinValue;
		}

		/// <summary>
		/// Settings only. Each entry ties a product name and price text to a coin amount.
		/// </summary>
		[Header("Name of coin pack products")]
		public CoinPack[] coinPacks;

		[Header("Name of Remove Ads products")]
		public string removeAds = "Remove_Ads";
	}
}
