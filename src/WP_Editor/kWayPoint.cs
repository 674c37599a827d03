using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Way point editor - waypoint that can be connected to any other waypoint
/// </summary>
namespace WP_Editor
{
    [ExecuteInEditMode]
    public class kWayPoint : MonoBehaviour
    {
        public int piSerial;
        
        [HideInInspector, SerializeField]
        private List<kWayPoint> glkConnections = new List<kWayPoint>();


        /// <summary>
        /// Removes this waypoint from each neighbour's list so no link to a destroyed waypoint
        /// stays behind; links are not guaranteed two-way.
        /// </summary>
        void OnDestroy()
        {
            if (glkConnections != null && glkConnections.Count > 0) {
                foreach (kWayPoint ksWp in glkConnections) {
                    if (ksWp != null && ksWp.glkConnections != null && ksWp.glkConnections.Count > 0) {
                        ksWp.glkConnections.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so callers' changes alter the connections.
        /// </summary>
        public List<kWayPoint> lkGetConnections()
        {
            return glkConnections;
        }
    }
}
