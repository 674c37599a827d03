using System;
using UnityEngine;

/// <summary>
/// Variables that are used in the WayPointPath class.
/// </summary>
public static class kVarsWP
{
    /// <summary>
    /// Геймобжект ездового пути
    /// </summary>
    public const string SZ_tgWaypoint = "Waypoint";
    public const string SZ_WP_name = "WP_";
    public const string SZ_Prefab_name = "pfWP";

    /// <summary>
    /// Comparison for sorting waypoints by ascending piSerial.
    /// </summary>
    public static int iSortBySerial(WP_Editor.kWayPoint k_O1, WP_Editor.kWayPoint k_O2)
    {
        return k_O1.piSerial.CompareTo(k_O2.piSerial);
    }
    /// <summary>
    /// Описание нешоссейного пути
    /// </summary>
    [Serializable]
    public class X_NoRoute
    {
        [SerializeField]
        public int iSerialPrev;
        [SerializeField]
        public int iSerialNode;
        [SerializeField]
        public int iSerialNext;

        /// <summary>
        /// Equal when both hold the same three serials in any order, each as often: (1,2,3) equals
        /// (3,1,2), but (1,1,2) differs from (1,2,2) and (1,1,1) from (1,2,3), either way round.
        /// </summary>
        public override bool Equals(object o_Obj)
        {
            if (o_Obj is X_NoRoute) {
                X_NoRoute k_No = o_Obj as X_NoRoute;
                int iDiff = Mathf.Min(
                    Mathf.Abs(this.iSerialNext - k_No.iSerialNext),
                    Mathf.Abs(this.iSerialNext - k_No.iSerialNode),
                    Mathf.Abs(this.iSerialNext - k_No.iSerialPrev)
                );
                iDiff += Mathf.Min(
                    Mathf.Abs(this.iSerialNode - k_No.iSerialNext),
                    Mathf.Abs(this.iSerialNode - k_No.iSerialNode),
                    Mathf.Abs(this.iSerialNode - k_No.iSerialPrev)
                );
                iDiff += Mathf.Min(
                    Mathf.Abs(this.iSerialPrev - k_No.iSerialNext),
                    Mathf.Abs(this.iSerialPrev - k_No.iSerialNode),
                    Mathf.Abs(this.iSerialPrev - k_No.iSerialPrev)
                );
                // Each of this object's serials is among the other's; the same sum and XOR then
                // leave no room for a serial the other holds more often.
                return iDiff == 0
                    && this.iSerialPrev + this.iSerialNode + this.iSerialNext == k_No.iSerialPrev + k_No.iSerialNode + k_No.iSerialNext
                    && (this.iSerialPrev ^ this.iSerialNode ^ this.iSerialNext) == (k_No.iSerialPrev ^ k_No.iSerialNode ^ k_No.iSerialNext);
            } else {
                return false;
            }
        }

        /// <summary>
        /// XOR is order independent, so objects equal under any ordering share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return iSerialPrev.GetHashCode()^iSerialNode.GetHashCode()^iSerialNext.GetHashCode();
        }
    }
}
