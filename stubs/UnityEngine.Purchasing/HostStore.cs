// Stand-in for the Unity engine (UnityEngine): host-only calls for the IAP store stand-in (let one purchase pass, read the store log); not Unity API.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<string> storeLog = new List<string>();
        internal static readonly HashSet<string> storePasses = new HashSet<string>();

        // The next purchase of this product id is paid (ProcessPurchase is called) instead of declined.
        public static void StorePaysNextPurchase(string productId) => storePasses.Add(productId);

        // What the store did, in order: "initialize a,b", "purchase id declined", "purchase id paid, complete", "restore (nothing)".
        public static IReadOnlyList<string> StoreLog => storeLog;

        internal static void ResetStore()
        {
            storeLog.Clear();
            storePasses.Clear();
        }
    }
}
