/*
 * Moves this object in a straight line at gfSpeed toward a current waypoint and, when it enters
 * that waypoint's trigger, picks a random neighbour of it as the next target. Start places the
 * object on gxWPStart, or else on a random object tagged with kVarsWP.SZ_tgWaypoint, and aims it
 * at a random neighbour; if neither exists, movement is switched off. gxWPCurr and gxWPPrev carry
 * the walk from one trigger to the next, and reaching a waypoint with no connections ends it.
 */
using UnityEngine;

/// <summary>
/// Way point path walking.
/// </summary>
namespace WP_Editor
{
    /// <summary>
    /// Walk object through predefined path with set of waypoints.
    /// </summary>
    public class scpMPathWalking : MonoBehaviour
    {
        [SerializeField]
        /// <summary>
        /// Геймобжекты пути
        /// </summary>
        private GameObject[] gaoWPs;
        [SerializeField]
        /// <summary>
        /// Стартовый вейпоинт пути
        /// </summary>
        private kWayPoint gxWPStart;
        [SerializeField]
        /// <summary>
        /// Навигационные данные: текущий и предыдущий вейпоинты
        /// </summary>
        private kWayPoint gxWPCurr;
        [SerializeField]
        private kWayPoint gxWPPrev;
        [SerializeField]
        public float gfSpeed = 1;

        [SerializeField]
        private bool gbMove = true;
        /// <summary>
        /// Cached this transform.
        /// </summary>
        private Transform gtMe;

        /// <summary>
        /// Unity's Start function.
        /// </summary>
        void Start()
        {
            gtMe = transform;

            vSetupWP ();
        }

        private void vSetupWP()
        {
            gxWPPrev = gxWPStart;
            // The tagged objects are used only when no start waypoint is set.
            gaoWPs = GameObject.FindGameObjectsWithTag(kVarsWP.SZ_tgWaypoint);
            if (gxWPStart != null)  {
                transform.position = gxWPStart.transform.position;
                gxWPCurr = gxWPStart.lkGetConnections()[Random.Range(0, gxWPStart.lkGetConnections().Count)];
                gtMe.LookAt (gxWPCurr.transform.position);
            } else if (gaoWPs != null && gaoWPs.Length > 0) {
                GameObject goWPCurr = gaoWPs[Random.Range (0, gaoWPs.Length)];
                gtMe.position = goWPCurr.transform.position;
                gxWPCurr = goWPCurr.GetComponent<kWayPoint>().lkGetConnections()[Random.Range(0, goWPCurr.GetComponent<kWayPoint>().lkGetConnections().Count)];
                gtMe.LookAt(gxWPCurr.transform.position);
            } else {
                gbMove = false;
            }
        }

        /// <summary>
        /// Unity's Update function.
        /// </summary>
        void Update()
        {
            if (gbMove) {
                // Translate moves along the object's own forward axis, which LookAt has pointed at
                // the target.
                gtMe.Translate (Vector3.forward * gfSpeed * Time.deltaTime);
            }
        }

        void OnTriggerEnter(Collider x_Collider)
        {
            // Targets are matched by name, so another waypoint sharing the target's name also
            // counts as reached.
            if (x_Collider.CompareTag (kVarsWP.SZ_tgWaypoint) && gxWPCurr != null && x_Collider.name == gxWPCurr.name) {
                vSelectNextWaypoint ();
            }
        }

        private void vSelectNextWaypoint()
        {
            int iNumWP = gxWPCurr.GetComponent<kWayPoint>().lkGetConnections().Count;
            if (iNumWP == 0)
            {
                gbMove = false;
                Debug.Log("Path ended : " + gxWPCurr.name);
            }
            else
            {
                kWayPoint k_WPCurr = gxWPCurr; 
                // The loop draws at least once, since k_WPCurr starts as the current waypoint.
                // With neighbours [A, B] and A as the previous waypoint, draws repeat until B
                // comes up; with one neighbour the previous one is allowed, so a dead end sends
                // the walker back.
                while (k_WPCurr.name == gxWPCurr.name || (iNumWP > 1 && gxWPPrev != null && k_WPCurr.name == gxWPPrev.name)) { 
                    k_WPCurr = gxWPCurr.GetComponent<kWayPoint>().lkGetConnections()[Random.Range(0, iNumWP)]; 
                } 
                gxWPPrev = gxWPCurr; 
                gxWPCurr = k_WPCurr; 
                
                gtMe.LookAt(gxWPCurr.transform.position);
            }
        }
    }
}
