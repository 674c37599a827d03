// Replacement for the EasyGoogleMobileAds plugin (Google Mobile Ads wrapper): a plain ads stand-in that records what was prepared and shown, written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;

// The ads component (scripts require it, fetch it and switch it on/off); the interstitial manager is shared.
public class EasyGoogleMobileAds : MonoBehaviour
{
    public class InterstitialManager
    {
        string adUnitId;
        public bool IsInterstitialReady { get; private set; }

        public void SetTestDevices(bool testMode, string[] deviceIds) =>
            Host.mobileLog.Add("interstitial test devices " + testMode + " [" + string.Join(",", deviceIds ?? new string[0]) + "]");

        // Loads at once: the ad is ready after this call.
        public void PrepareInterstitial(string adUnitId)
        {
            this.adUnitId = adUnitId;
            IsInterstitialReady = true;
            Host.mobileLog.Add("interstitial prepare " + adUnitId);
        }

        // Shows the loaded ad once; with nothing loaded nothing is shown.
        public void ShowInterstitial()
        {
            Host.mobileLog.Add(IsInterstitialReady ? "interstitial show " + adUnitId : "interstitial show skipped (not loaded)");
            IsInterstitialReady = false;
        }
    }

    internal static InterstitialManager interstitial = new InterstitialManager();

    public static InterstitialManager GetInterstitialManager() => interstitial;
}

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<string> mobileLog = new List<string>();

        // What the ads/mobile plugin stand-ins were asked to do, in order ("interstitial prepare id", "interstitial show id", ...).
        public static IReadOnlyList<string> MobileLog => mobileLog;

        internal static void ResetMobile()
        {
            mobileLog.Clear();
            EasyGoogleMobileAds.interstitial = new EasyGoogleMobileAds.InterstitialManager();
        }
    }
}
