using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the waypoint path, draws it as a line and turns distances along it into positions.
/// </summary>
public class scpPath : Singleton<scpPath>
{
    protected static scpPath gscCurrent;

    [Header("Line Renderer")]
    [SerializeField]
    private Material gxMat;
    /// <summary>
    /// For each waypoint, x is the length of the segment ending there and y the distance from the
    /// first waypoint; the first entry is zero.
    /// </summary>
    public List<Vector2> plv2WPDsts;//pares de valores Pk / Pk para cada punto, para cálculo posición del coche en el spline

    [SerializeField]
    private K_LineRendererData gkLRdata;
    [SerializeField]
    private Vector3 gv3Offset = Vector3.zero;
    [SerializeField]
    private Color gcColorLine = Color.red;
    [SerializeField]
    private float gfWidth = 0.1f;
    protected static scpPath pscCurrent
    {
        get
        {
            if (gscCurrent == null)
            {
                Debug.Log("scpPath no loaded!!!");
            }
            return gscCurrent;
        }
    }

    /// <summary>
    /// Both lists must exist before any vAddWP call.
    /// </summary>
    void Awake() {
        vPreparaLR();
    }
    private void vPreparaLR() {
        plv2WPDsts = new List<Vector2>();

        gkLRdata = new K_LineRendererData();
        gkLRdata.vCreateLineRenderer(gameObject, gfWidth, gxMat, gcColorLine);
    }

    #region Funciones Publicas
    public void vAddWP(Vector3 v3_Pos) {
        gkLRdata.vUpdateLineRenderer(v3_Pos + gv3Offset);

        int CntPos = gkLRdata.plv3Points.Count;
        // The first waypoint has no segment, so its entry is zero and later totals build on it.
        if (CntPos > 1)
        {
            Vector3 Origen = gkLRdata.plv3Points[CntPos - 2];
            Vector3 Dest = gkLRdata.plv3Points[CntPos - 1];
            Vector3 VectorDir = Dest - Origen;

            // Two equal consecutive points give length zero and a division by zero here.
            float PkmPar = VectorDir.magnitude;
            VectorDir /= PkmPar;

            // Example: segments of 3 and 4 give entries (0,0), (3,3), (4,7).
            float PkTot = plv2WPDsts[plv2WPDsts.Count - 1].y + PkmPar;
            plv2WPDsts.Add(new Vector2(PkmPar, PkTot));
        }
        else
        {
            plv2WPDsts.Add(Vector2.zero);
        }
    }
    public Vector3 v3GetWPPos(int i_WP) {
        Vector3 v3_WPPos = Vector3.zero;
        // An index past the end returns Vector3.zero rather than throwing.
        if (i_WP < gkLRdata.plv3Points.Count)
        {
            v3_WPPos = gkLRdata.plv3Points[i_WP];
        }

        return v3_WPPos;
    }

    /// <summary>
    /// Devuelve el siguiente punto del path, volviendo al primero tras el último
    /// </summary>
    /// <param name="i_Current"></param>
    /// <returns></returns>
    public Vector3 v3GetNextPoint(int i_Current) {
        //calculo el siguiente punto en base al punto actual
        int i_Next = (i_Current + 1) % gkLRdata.piNPoints;
        // Wraps from the last point to index 0; throws on an empty path.
        return gkLRdata.plv3Points[i_Next];
    }
    /// <summary>
    /// Por seguridad hay que llmar siempre a esta funcion con los param correctos
    /// </summary>
    /// <param name="i_WP"></param>
    /// <param name="f_PkmPar"></param>
    /// <returns></returns>
    public Vector3 v3GetPathPosPar(int i_WP, float f_PkmPar, out int i_NewWP, out float f_NewPkmPar) {

        // i_WP must be at least 1, since the previous point is read as the segment start.
        Vector3 v3_PosCoche = Vector3.zero;
        float DstAB = plv2WPDsts[i_WP].x - f_PkmPar;
        // Still inside the segment ending at i_WP.
        if (DstAB > 0) //Estoy en medio de una recta
        {
            i_NewWP = i_WP;
            f_NewPkmPar = f_PkmPar;
            v3_PosCoche = Vector3.MoveTowards(gkLRdata.plv3Points[i_WP - 1], gkLRdata.plv3Points[i_WP], f_PkmPar);
        }
        else if (i_WP + 1 < gkLRdata.plv3Points.Count)//he llegado a final de recta
        {
            i_NewWP = i_WP + 1; //cuando el valor es mayor que los puntos que tengo, ya no hay más
            // The overshoot past the end carries into the next segment: length 3 with distance 3.5
            // moves 0.5 along it.
            f_NewPkmPar = Mathf.Abs(DstAB);
            v3_PosCoche = Vector3.MoveTowards(gkLRdata.plv3Points[i_WP], gkLRdata.plv3Points[i_NewWP], f_NewPkmPar);

        }
        else //no deberia poder llegar aqui nunca
        {
            // On the last segment the car returns Vector3.zero instead of a path point.
            i_NewWP = i_WP;
            f_NewPkmPar = f_PkmPar; //se parará el coche, no se puede mover más
        }

        return v3_PosCoche;
    }
    /// <summary>
    /// Devuelve la posición en el path a partir del Pk total, con su WP y su Pk parcial
    /// </summary>
    /// <param name="f_PkTot"></param>
    /// <param name="i_NewWP"></param>
    /// <param name="f_NewPkmPar"></param>
    /// <returns></returns>
    public Vector3 v3GetPathPosTot(float f_PkTot, out int i_NewWP, out float f_NewPkmPar) {

        // A distance at or beyond the path's total length finds no segment and returns zero with
        // waypoint 0.
        Vector3 v3_PosCoche = Vector3.zero;
        int i_Wp = 0;
        float f_PkmPar = 0;

        for (int ixP = 1; ixP < gkLRdata.plv3Points.Count; ixP++)
        {
            if (f_PkTot < plv2WPDsts[ixP].y)
            {//el valor total de pk es menor que el de mi segmento
                f_PkmPar = f_PkTot - plv2WPDsts[ixP - 1].y;
                v3_PosCoche = Vector3.MoveTowards(gkLRdata.plv3Points[ixP - 1], gkLRdata.plv3Points[ixP], f_PkmPar);
                i_Wp = ixP;
                break;
            }
        }

        i_NewWP = i_Wp;
        f_NewPkmPar = f_PkmPar;

        return v3_PosCoche;
    }
    /// <summary>
    /// Mostrar u Ocultar todas las líneas del Path (efecto de luz)
    /// </summary>
    /// <param name="b_Val"></param>
    public void vShowPath(bool b_Val) {
        // Skips redundant writes when the state already matches.
        if (b_Val == gkLRdata.plrLine.enabled)
            return;

        gkLRdata.plrLine.enabled = b_Val;
    }
    #endregion

    #region Classes

    [System.Serializable]
    private class K_LineRendererData
    {
        public LineRenderer plrLine;
        public List<Vector3> plv3Points;
        /// <summary>
        /// Always matches the list count.
        /// </summary>
        public int piNPoints { get { return plv3Points.Count; } }
        public void vCreateLineRenderer(GameObject o_Parent, float f_Width, Material mt_Mat, Color c_Color)
        {
            //Te añade el componente LineRenderer a objeto donde se ejecute el script
            plrLine = o_Parent.AddComponent(typeof(LineRenderer)) as LineRenderer;

            //-------    al principio, asignarlos solo      -----
            plrLine.startWidth = f_Width;
            plrLine.endWidth = f_Width;
            plrLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            plrLine.receiveShadows = false;
            plrLine.material = mt_Mat == null ? new Material(Shader.Find("Unlit/Color")) : mt_Mat;
            plrLine.GetComponent<Renderer>().material.SetColor("_Color", c_Color);
            plrLine.startColor = c_Color;
            plrLine.endColor = c_Color;
            //-------    al final, en el begin no agregues ni un punto; solo ponerlo        -----
            plv3Points = new List<Vector3>();
        }
        /// <summary>
        /// Resends every point on each add, so adding costs more as the path grows.
        /// </summary>
        public void vUpdateLineRenderer(Vector3 v3_Pos)
        {
            plv3Points.Add(v3_Pos);
            plrLine.positionCount = plv3Points.Count;
            for (int ixP = 0; ixP < plv3Points.Count; ixP++)
            {
                plrLine.SetPosition(ixP, plv3Points[ixP]);
            }
        }
    }

    #endregion
}
