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
        /// Equal when each of this object's three serials matches one of the other's, in any order;
        /// duplicates let e.g. (1,1,2) equal (1,2,2).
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
                return iDiff == 0;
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
