// Replacement for the Greyman OffScreenIndicator plugin (Greyman), written from the scripts' calls.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    // Tracks targets to point at when off screen, each with the id of the indicator style to use.
    public class OffScreenIndicator : MonoBehaviour
    {
        internal readonly List<KeyValuePair<Transform, int>> targets = new List<KeyValuePair<Transform, int>>();

        // Adding a target already tracked changes its indicator id.
        public void AddIndicator(Transform target, int indicatorId)
        {
            RemoveIndicator(target);
            targets.Add(new KeyValuePair<Transform, int>(target, indicatorId));
        }

        public void RemoveIndicator(Transform target) => targets.RemoveAll(t => t.Key == target);

        // Destroyed targets stop being tracked.
        void Update() => targets.RemoveAll(t => t.Key == null);
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        // The targets an OffScreenIndicator tracks, with their indicator ids, in the order added.
        public static IReadOnlyList<KeyValuePair<Transform, int>> OffScreenTargets(Greyman.OffScreenIndicator indicator) => indicator.targets;
    }
}
