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
        /// Removes this waypoint from every waypoint's list, not only its own neighbours', so no
        /// link to a destroyed waypoint stays behind, a one-way link included.
        /// </summary>
        void OnDestroy()
        {
            foreach (kWayPoint ksWp in FindObjectsOfType<kWayPoint>()) {
                if (ksWp != null && ksWp.glkConnections != null && ksWp.glkConnections.Count > 0) {
                    ksWp.glkConnections.Remove(this);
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
