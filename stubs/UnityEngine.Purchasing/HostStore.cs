// Stand-in for the Unity engine (UnityEngine): host-only calls for the IAP store stand-in (a listener's store, let one purchase pass, read the store log); not Unity API.
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<string> storeLog = new List<string>();
        internal static readonly HashSet<string> storePasses = new HashSet<string>();
        internal static readonly Dictionary<IStoreListener, IStoreController> stores = new Dictionary<IStoreListener, IStoreController>();

        // The store handed to this listener when it initialized (null if it never did): what the player's purchases go through.
        public static IStoreController StoreOf(IStoreListener listener) => stores.TryGetValue(listener, out var s) ? s : null;

        // The next purchase of this product id is paid (ProcessPurchase is called) instead of declined.
        public static void StorePaysNextPurchase(string productId) => storePasses.Add(productId);

        // What the store did, in order: "initialize a,b", "purchase id declined", "purchase id paid, complete", "restore (nothing)".
        public static IReadOnlyList<string> StoreLog => storeLog;

        internal static void ResetStore()
        {
            storeLog.Clear();
            storePasses.Clear();
            stores.Clear();
        }
    }
}
