using UnityEngine;

/// <summary>
/// Draws a coil spring as a LineRenderer from gtOrigin toward gtTarget; the same logic as
/// scpMultiLine.
/// </summary>
public class scpSpringWD : MonoBehaviour {

    [SerializeField]
    private Transform gtOrigin;
    [SerializeField]
    private Transform gtTarget;
    [SerializeField]
    private Material gxMat;
    
    [SerializeField]
    private float pfDistanceMin = 2;
    
    private LineRenderer glrLine;
    private Vector3 gvOriginalScale;
    private int giNumPtos;
    private GameObject[] gaoChilds;
    private Transform gtMe;
    private Vector3 gvTarget = Vector3.zero;

    [SerializeField]
    
    private Color gcColorLine = Color.red;
    [SerializeField]
    private float gfAlpha=1;
    [SerializeField]
    private int giNumBlocks = 2;                //Bloques del muelle
    [SerializeField]
    private int giPtsCircle = 10;               //Ptos de cada circunferencia que forma el muelle
    [SerializeField]
    private float gfWidth = 0.1f;               //Grosor del muelle
    [SerializeField]
    private float gfHeight=1;                   //Altura del muelle
    [SerializeField]
    private float gfRadius=1;                   //Radio de las circunferencias que forman el muelle

    /// <summary>
    /// Captures the scale before any stretching, so vRecolocaLR always scales from the unstretched
    /// size.
    /// </summary>
    void Start() {
        gtMe = transform;
        gvOriginalScale = gtMe.localScale;
    }

    void Update() {
        if (gtOrigin!= null && gtTarget != null )
        {
            // Targets set in the Inspector, with no vSetTargets call, get their spring built here.
            if (gaoChilds == null) {
                vCreateSpring();
            }
            gtMe.position = gtOrigin.position;
            // The spring length is capped at pfDistanceMin: with the default 2 and cars 5 apart it
            // is 2, with cars 1 apart it is 1.
            float Mod = Mathf.Min(pfDistanceMin, (gtOrigin.position - gtTarget.position).magnitude);
            // The end point follows the target's forward axis, not the line between the cars.
            gvTarget = gtOrigin.position + gtTarget.forward * Mod;
            gtMe.LookAt(gtTarget);
            vRecolocaLR();
        }
        else
        {
            gvTarget = Vector3.zero;
            gtMe.position = Vector3.zero;
        }
    }
    /// <summary>
    /// Children are placed in world space, so the object is moved to the origin and turned to face
    /// +Z while they are built, then put back.
    /// </summary>
    private void vCreateSpring() {
        gtMe = transform;
        Vector3 Pos = gtMe.position;
        gtMe.position = Vector3.zero;
        gtMe.LookAt(Vector3.forward);

        // At least one block and six points per circle keep the division in vCreaChildsIni above
        // zero.
        giNumBlocks = Mathf.Max(giNumBlocks, 1);
        giPtsCircle = Mathf.Max(giPtsCircle, 6);
        // One extra point at each end on the axis; defaults give 2*10+2 = 22 points.
        giNumPtos = giNumBlocks * giPtsCircle + 2;

        vPreparaLR();
        vCreaChildsIni();

        gtMe.position = Pos;
    }
    private void vRecolocaLR() {
        //recoloco el muelle
        float Modulo = Vector3.Distance(gaoChilds[0].transform.position, gvTarget);
        // Stretches only local Z so the coil, built gfHeight long, reaches the end point: height 1
        // and distance 2 gives twice the original Z scale.
        gtMe.localScale = new Vector3(gvOriginalScale.x, gvOriginalScale.y, gvOriginalScale.z * Modulo / gfHeight);

        for (int vp = 0; vp < giNumPtos; vp++)
        {
            // With pfDistanceMin at zero every point collapses to the world origin, hiding the
            // spring.
            glrLine.SetPosition(vp, pfDistanceMin > Mathf.Epsilon ? gaoChilds[vp].transform.position : Vector3.zero);
        }
    }
    private void vPreparaLR() {
        glrLine = gameObject.AddComponent<LineRenderer>();
        glrLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        glrLine.receiveShadows = false;
        glrLine.startWidth = gfWidth;
        glrLine.endWidth = gfWidth;

        glrLine.material = gxMat == null ? new Material(Shader.Find("Unlit/Color")) : gxMat;
        glrLine.positionCount = giNumPtos;

        glrLine.startColor = gcColorLine;
        glrLine.endColor = gcColorLine;

        glrLine.GetComponent<Renderer>().material.SetColor("_Color", new Color(gcColorLine.r, gcColorLine.g, gcColorLine.b, gfAlpha));
    }
    private void vCreaChildsIni() {
        gaoChilds = new GameObject[giNumPtos];

        // Rises evenly across the middle points: height 1 with 22 points gives 0.05 per point.
        float FactorZ = gfHeight / (giNumPtos - 2);
        // Radians per point, as Cos and Sin take them: one turn every giPtsCircle points.
        float FactorA = 2f * Mathf.PI / giPtsCircle;
        float AngAct = 0;
        int vNen = 0;
        for (int vp = 0; vp < giNumPtos; vp++)
        {
            gaoChilds[vp] = new GameObject("S" + vp.ToString());
            gaoChilds[vp].transform.parent = gtMe;
            if (vp == 0)
            {//solo posicion en el eje Z
                gaoChilds[vp].transform.position = Vector3.zero;
            }
            else if (vp == (giNumPtos- 1))
            {//solo posicion en el eje Z
                
                vNen = vp - 1;
                gaoChilds[vp].transform.position = new Vector3(0, 0, gfHeight);
            }
            else
            {//crea puntos intermedios
                vNen = vp - 1;
                gaoChilds[vp].transform.position = new Vector3(gfRadius * Mathf.Cos(AngAct), gfRadius * Mathf.Sin(AngAct), vNen * FactorZ);
            }

            glrLine.SetPosition(vp, gaoChilds[vp].transform.position);

            AngAct += FactorA;
        }
    }
    #region Funciones Publicas

    /// <summary>
    /// Creates the line and the children that Update reads; for targets set in the Inspector
    /// Update creates them itself.
    /// </summary>
    public void vSetTargets(Transform t_Front, Transform t_Rear) {
        gtTarget = t_Front;
        gtOrigin = t_Rear;

        vCreateSpring();
    }
    #endregion
}
