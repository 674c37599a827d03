using System;
using System.Collections.Generic;
using UnityEngine;
using WP_Editor;

/// <summary>
/// script wpRoute
/// </summary>
[RequireComponent(typeof(Renderer))]
public class scpWPRoute : MonoBehaviour
{
	[Range(3, 100)]
	[SerializeField]
	private int			 giWPs					 = 10;
	  [SerializeField]
	private Transform	 gtHolderWP				 = null;
	[SerializeField]
	private Vector3		 gv3Offset				 = Vector3.zero;
	/// <summary>
	/// Serialized so the route's points survive in the inspector; vPreparaLR replaces it in Awake.
	/// </summary>
	[Serializable]
	private class	K_LineRendererData
	{
		public LineRenderer		plrLine;
		//lista totale
		public List<Vector3>	plv3Points	;
		public int				piNPoints	{	get { return plv3Points.Count;}}

		/// <summary>
		/// Must run before vUpdateLineRenderer, which expects plv3Points to exist.
		/// </summary>
		public void		vCreateLineRenderer(GameObject o_Parent, float f_Width, Material mt_Mat, Color c_Color)
		{
			//create lineRenderer
			plrLine = o_Parent.AddComponent(typeof(LineRenderer)) as LineRenderer;
			//edit properties
			plrLine.startWidth = f_Width;
			plrLine.endWidth = f_Width;
			plrLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			plrLine.receiveShadows = false;
			if (mt_Mat == null)
			{
				plrLine.material = new Material(Shader.Find("Unlit/Color"));
			}
			else
			{
				plrLine.material = mt_Mat;
			}
			// Sets the colour on the material too, because an unlit material can ignore the vertex
			// colours.
			plrLine.GetComponent<Renderer>().material.SetColor("_Color", c_Color);
			
			plrLine.startColor = c_Color;
			plrLine.endColor = c_Color;
			plv3Points	= new List<Vector3>();		
		}

		/// <summary>
		/// Every call rewrites all positions, so adding n points one at a time costs on the order
		/// of n squared.
		/// </summary>
		public void		vUpdateLineRenderer(Vector3 v3_Pos)
		{
			plv3Points.Add(v3_Pos);
			plrLine.positionCount = plv3Points.Count;
			for (int i = 0; i < plv3Points.Count; i++)
			{
				plrLine.SetPosition(i, plv3Points[i]);
			}
		}
	}
	[Header("Line Renderer")]
	[SerializeField]
	private bool			gbShow	= false;
	[SerializeField]
	private Color			gcColorLine	= Color.red;
	[SerializeField]
	private float			gfWidth 	= 0.1f;
	[SerializeField]
	private Material		gxMat		= null;
	
	public WP_Editor.kWayPoint		pkWPStart;
	public float  			pfPathLength_m  ;
	[Header("Read only")]
	//lista serilali
	public List<int> 		pliMyRoute;
	//lista distanze e pk tot
	public List<Vector2>		plv2WPDsts;
	[SerializeField]
	private	K_LineRendererData	gkLRdata;
	[Header("No routes ")]
	[SerializeField]
	private	List<kVarsWP.X_NoRoute>	glkWpNoRoute;
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		
		List<WP_Editor.kWayPoint> lkWPs = new List<WP_Editor.kWayPoint>();		
		foreach(Transform 			tWP in transform)
		{
			if (tWP.CompareTag(kVarsWP.SZ_tgWaypoint))
			{
				WP_Editor.kWayPoint	kWP	= tWP.GetComponent<WP_Editor.kWayPoint>();
				if (kWP != null)
				{
					lkWPs.Add(kWP);
				}
			}
		}
		//riordino per seriale
		// usiamo variabile statica per risparmiare garbage collector
		lkWPs.Sort(kVarsWP.iSortBySerial);
		// Uses each serial as an index into the sorted list, so serials must run from 0 with no
		// gaps.
		foreach (kVarsWP.X_NoRoute	xNoRoute in glkWpNoRoute)
		{
			int			i_SerialPrev	= xNoRoute.iSerialPrev		;
			int			i_SerialCurr	= xNoRoute.iSerialNode		;
			int			i_SerialNext	= xNoRoute.iSerialNext		;
			Vector3[] lv3 = new Vector3[3];
			lv3[0]	=	lkWPs[i_SerialPrev].transform.position;
			lv3[1]	=	lkWPs[i_SerialCurr].transform.position;
			lv3[2]	=	lkWPs[i_SerialNext].transform.position;
			
			for (int i = 0; i < 3 - 1; i++)
			{
				Gizmos.DrawLine(lv3[i], lv3[i+1]);
			}			
		}
	}
	// Use this for initialization
	void Awake()
	{
		vPreparaLR();
	}
	void Start () 
	{
	}	
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// The requested length is clamped to 300..1000 m. The loop stops at the first segment that
	/// goes past it, so the route is usually a bit longer. It stops early at a dead end.
	/// </summary>
	public void		vCreateRouteLength(float f_Length_m)
	{
		int i_SerialPrev		= -1	;
		int i_SerialNode		= pkWPStart.piSerial	;
		int i_Next	;
		
		List<WP_Editor.kWayPoint>	pl_WP	= new List<kWayPoint>();
		// pl_WP is indexed by serial, so it is sorted by serial whatever order
		// FindGameObjectsWithTag returns.
		GameObject[]  				list_WP	= GameObject.FindGameObjectsWithTag(kVarsWP.SZ_tgWaypoint) ;		
		foreach (GameObject 		oWP		in list_WP)
		{
			WP_Editor.kWayPoint kWP = oWP.GetComponent<WP_Editor.kWayPoint>();
			if (kWP != null)
			{
				pl_WP.Add(kWP);
			}
		}
		pl_WP.Sort(kVarsWP.iSortBySerial);
		//lista seriali
		pliMyRoute	= new List<int>();
		// A new route replaces the previous one's line points and distance table.
		gkLRdata.plv3Points.Clear();
		plv2WPDsts.Clear();
		pliMyRoute.Add(i_SerialNode);
		WP_Editor.kWayPoint		kSelectWP = pkWPStart;
		vAddWP(kSelectWP.transform.position, kSelectWP.piSerial);
		pfPathLength_m	= 0f;
		Vector3	v3Prev	= kSelectWP.transform.position;
		// Select next WayPoint and add it to the my list
		var f_LenghtNeed_m = Mathf.Clamp(f_Length_m, kVars.I_PathLengthMin, kVars.I_PathLengthMax);
		while (pfPathLength_m < f_LenghtNeed_m)
		{
			i_Next = iSelectNextWaypoint(	kSelectWP, i_SerialPrev);
			if (i_Next >= 0)
			{
				//aggiorno seriale waypoint precedente
				i_SerialPrev = kSelectWP.piSerial;
				//aggiungo a lista del percorso
				pliMyRoute.Add(i_Next);
				//aggiorno nuovo waypoint
				kSelectWP = pl_WP[i_Next];			
				Vector3	v3Curr	= kSelectWP.transform.position;
				//aggiungo a linea				
				vAddWP(v3Curr, kSelectWP.piSerial);
				// Adds raw positions without gv3Offset, so a constant offset has no effect on the
				// segment lengths.
				pfPathLength_m += Vector3.Distance(v3Prev, v3Curr);
				v3Prev = v3Curr;
			}
			else
			{
				break;
			}		
		}
		giWPs = pliMyRoute.Count;
	}

	/// <summary>
	/// Same as vCreateRouteLength, but it stops after i_NPoints waypoints, counting the start one.
	/// </summary>
	private void vCreateRoute(int i_NPoints, WP_Editor.kWayPoint k_WPStart)
	{
		int i_SerialPrev		= -1	;
		int i_SerialNode		= k_WPStart.piSerial	;
		int i_Next				= -1	;
		
		List<WP_Editor.kWayPoint>	pl_WP	= new List<kWayPoint>();
		GameObject[]  				list_WP	= GameObject.FindGameObjectsWithTag(kVarsWP.SZ_tgWaypoint) ;		
		foreach (GameObject 		oWP		in list_WP)
		{
			WP_Editor.kWayPoint kWP = oWP.GetComponent<WP_Editor.kWayPoint>();
			if (kWP != null)
			{
				pl_WP.Add(kWP);
			}
		}
		pl_WP.Sort(kVarsWP.iSortBySerial);
		//lista seriali
		pliMyRoute	= new List<int>();
		gkLRdata.plv3Points.Clear();
		plv2WPDsts.Clear();
		pliMyRoute.Add(i_SerialNode);
		WP_Editor.kWayPoint		kSelectWP = k_WPStart;
		vAddWP(kSelectWP.transform.position, kSelectWP.piSerial);
		pfPathLength_m	= 0f;
		Vector3	v3Prev	= kSelectWP.transform.position;
		// Select next WayPoints and add them to the list until i_NPoints are reached
		while (pliMyRoute.Count < i_NPoints)
		{
			i_Next = iSelectNextWaypoint(	kSelectWP, i_SerialPrev);
			if (i_Next >= 0)
			{
				//aggiorno seriale waypoint precedente
				i_SerialPrev = kSelectWP.piSerial;
				//aggiungo a lista del percorso
				pliMyRoute.Add(i_Next);
				//aggiorno nuovo waypoint
				kSelectWP = pl_WP[i_Next];			
				Vector3	v3Curr	= kSelectWP.transform.position;
				//aggiungo a linea				
				vAddWP(v3Curr, kSelectWP.piSerial);
				pfPathLength_m += Vector3.Distance(v3Prev, v3Curr);
				v3Prev = v3Curr;
			}
			else
			{
				break;
			}		
		}
		giWPs = pliMyRoute.Count;
	}	
	public void		vRemoveWPs(int i_Num)
	{
		//riduco waypoint
		giWPs = pliMyRoute.Count;
		// Keeps indices 0..i_Num, so i_Num + 1 points remain. For example, 10 points with i_Num =
		// 3 leaves 4.
		for (int i = giWPs - 1; i > i_Num; i--)
		{
			pliMyRoute.RemoveAt(i);
			gkLRdata.plv3Points.RemoveAt(i);
		}
		giWPs = pliMyRoute.Count;
		gkLRdata.plrLine.positionCount = giWPs;
		//ripercorro e aggiorno distanze
		vRecalculate();
	}
	private void	vRecalculate()
	{
		//reset distanza e aggiorno distanze percorso
		pfPathLength_m 	= 0f;
		// Rebuilds the table from the line points, which already include gv3Offset. Entry i holds
		// (segment length, running total).
		plv2WPDsts.Clear();
		plv2WPDsts.Add(Vector2.zero);
		
		Vector3 v3_A	= gkLRdata.plv3Points[0];
		Vector3 v3_B;
		
		float	f_Dist	= 0f;
		
		Vector2	v2_Last	= Vector2.zero;
		
		for (int i = 1; i < giWPs; i++)
		{
			v3_B			= gkLRdata.plv3Points[i];
			f_Dist 			= Vector3.Distance(v3_A, v3_B);	
			pfPathLength_m 	+= f_Dist;
			v2_Last	= plv2WPDsts[plv2WPDsts.Count - 1];
			//distanza + pk tot -> Pk perche in VR non serve la distanza
			plv2WPDsts.Add(new Vector2(f_Dist, pfPathLength_m));
			v3_A = v3_B;
		}
		//tachoMeter
		scpTachometer kTacho = FindObjectOfType<scpTachometer>();
		if (kTacho != null)
		{
			kTacho.vCalulatePathDelta(pfPathLength_m);
		}
	}
	/// <summary>
	/// Returns -1 if the node has at most one connection or none of them is a way on. Otherwise it
	/// picks random connections until one is not this node, not the node just left, and not a
	/// forbidden turn.
	/// </summary>
	private int iSelectNextWaypoint(WP_Editor.kWayPoint k_WP, int i_Prev)
	{
		int i_NextSerial 	= -1;
		int i_MySerial		= k_WP.piSerial;
		
		int i_Connectors	= k_WP.GetComponent<WP_Editor.kWayPoint>().lkGetConnections().Count;
		if (i_Connectors <= 1 || !k_WP.lkGetConnections().Exists(k_Next => k_Next.piSerial != i_MySerial && k_Next.piSerial != i_Prev && !bNoRouteDir(i_Prev, i_MySerial, k_Next.piSerial)))
		{
			Debug.Log("Error Path ended : " + k_WP.name);
		}
		else
		{
			int 		i_RandNext = i_MySerial;
			// Ends, since at least one connection is accepted.
			while ((i_RandNext == i_MySerial) || (i_RandNext == i_Prev) || bNoRouteDir(i_Prev, i_MySerial,i_RandNext))
			{				
				var i_Rand = UnityEngine.Random.Range(0, i_Connectors);
				//getconnections return tutta la lista dei waypoint. nn è una copia
				i_RandNext = k_WP.GetComponent<WP_Editor.kWayPoint>().lkGetConnections()[i_Rand].piSerial;
			}
			i_NextSerial	= i_RandNext;
		}
		return i_NextSerial;
	}
	private bool	bNoRouteDir(int i_SerialPrev, int i_SerialCurr, int i_SerialNext)
	{
		bool	b_NoRoute = false;
		kVarsWP.X_NoRoute xNoRCurr	= new kVarsWP.X_NoRoute();
		xNoRCurr.iSerialPrev		= i_SerialPrev;
		xNoRCurr.iSerialNode		= i_SerialCurr;
		xNoRCurr.iSerialNext		= i_SerialNext;
		
		//scorro oelementi della lista di linee interdette canali
		foreach(kVarsWP.X_NoRoute xNoR in glkWpNoRoute)
		{
			// Compares with Equals, so it depends on how X_NoRoute defines equality.
			if (xNoR.Equals(xNoRCurr))
			{
				b_NoRoute = true;
				break;
			}
		}
		return b_NoRoute;
	} 
	/// <summary>
	/// inizializzo class linerenderer
	/// </summary>
	private	void	vPreparaLR()
	{
		//se nn ci metto un mat su ispector metto quest e funziona ... 
		if (gxMat == null)
		{
			gxMat = GetComponent<Renderer>().material;
		}
		plv2WPDsts	= new List<Vector2>();

		gkLRdata = new K_LineRendererData();
		// gtHolderWP must be assigned, and it must not already carry a LineRenderer, since
		// AddComponent would then fail.
		gkLRdata.vCreateLineRenderer(gtHolderWP.gameObject, gfWidth, gxMat, gcColorLine);
	}
	
	/// <summary>
	/// aggiungo punti alla linea che rappresenta il percorso
	/// </summary>
	private	void	vAddWP(Vector3 v3_Pos, int i_Id)
	{
		gkLRdata.vUpdateLineRenderer(v3_Pos + gv3Offset);
		int			i_NP			= gkLRdata.plv3Points.Count;
		if (i_NP > 1)
		{
			Vector3	v3_Last			= gkLRdata.plv3Points[i_NP - 2];
			Vector3	v3_Curr			= gkLRdata.plv3Points[i_NP - 1];
			Vector3	v_Dir			= v3_Curr - v3_Last				;
			// Two identical consecutive points give f_Dst = 0 and a division by zero here.
			float f_Dst 			= v_Dir.magnitude				;v_Dir /= f_Dst;
			// The first point stores (0,0), so the y values grow as running totals. For example,
			// segments of 3 and 4 m give y values 0, 3 and 7.
			float f_DstTot = plv2WPDsts[plv2WPDsts.Count - 1].y + f_Dst;			
			plv2WPDsts.Add(new Vector2(f_Dst, f_DstTot));
		}
		else
		{
			plv2WPDsts.Add(Vector2.zero);
		}
	}
	
	public void		vShowPath(bool b_Val)
	{
		if (b_Val == gkLRdata.plrLine.enabled)
		{
			return; 
		}
		gbShow	 = b_Val;
		gkLRdata.plrLine.enabled = b_Val;	
	}
	public Vector3		v3GetNextPoint(int i_Current)
	{
		// Wraps round to point 0 after the last point.
		int i_Next = (i_Current + 1) % gkLRdata.piNPoints;
		return gkLRdata.plv3Points[i_Next];		
	}
	/// <summary>
	/// f_PkmPar is the distance already run on the segment that ends at i_WP, so i_WP must be at
	/// least 1. If it runs past that segment, the rest is carried into the next one. At the end of
	/// the route it returns Vector3.zero.
	/// </summary>
	public Vector3		v3GetPathPosPar(int i_WP, float f_PkmPar, out int i_NewWP, out float f_NewPkmPar)
	{
		Vector3 v3 = Vector3.zero;		
		float	f_Pk2 = plv2WPDsts[i_WP].x - f_PkmPar;
		
		if (f_Pk2 > 0f)
		{
			i_NewWP			 = i_WP;
			f_NewPkmPar		= f_PkmPar;
			//partendo da startpoint
			v3 = Vector3.MoveTowards ( gkLRdata.plv3Points[i_WP - 1]
			                          ,gkLRdata.plv3Points[i_WP]
			                          ,f_PkmPar);
		}
		else
		{
			if (i_WP + 1 < gkLRdata.plv3Points.Count)
			{
				i_NewWP			= i_WP + 1;
				// Carries over the part that went past the end of the segment. For example, a 10 m
				// segment with f_PkmPar = 12 gives 2 m on the next one.
				f_NewPkmPar		= Mathf.Abs(f_Pk2);				
				//ripartendo da starting point of new waypoint
				v3 = Vector3.MoveTowards ( gkLRdata.plv3Points[i_WP]
				                          ,gkLRdata.plv3Points[i_NewWP]
				                          ,f_NewPkmPar);
			}
			else
			{
				i_NewWP			= i_WP;
				f_NewPkmPar		= f_PkmPar;
				v3 = Vector3.zero;
			}
		}
		return v3;
	}	
	/// <summary>
	/// Finds the first segment whose running total passes f_PkTot. If f_PkTot is at or beyond the
	/// route length, it returns Vector3.zero with i_NewWP = 0.
	/// </summary>
	public Vector3		v3GetPathPosTot(float f_PkTot, out int i_NewWP, out float f_NewPkmPar)
	{
		Vector3 v3 = Vector3.zero;
		int i_WP = 0;
		float f_PkmPar = 0f;
		//Per tutta la list dei waypoint
		//		Position tot devo trovare in quale lato è
		for (int i = 1; i < gkLRdata.plv3Points.Count; i++)
		{
			//confronto l'area tot a il punto dove che voglio
			if (f_PkTot < plv2WPDsts[i].y)
			{
				f_PkmPar = f_PkTot - plv2WPDsts[i - 1].y;
				//partendo da startpoint
				v3 = Vector3.MoveTowards (	 gkLRdata.plv3Points[i - 1]
				                          ,	 gkLRdata.plv3Points[i]
				                          ,	 f_PkmPar	);
				i_WP = i;
				break;
			}
		}

		i_NewWP = i_WP;
		f_NewPkmPar	= f_PkmPar;

		return v3;
	}
	public Vector3		v3GetPathPosTot(float f_PkTot)
	{
		int		i_Dummy1 	;
		float	f_Dummy2	;
		return v3GetPathPosTot(f_PkTot, out i_Dummy1, out f_Dummy2 );
	}
	public Vector3		v3GetWPPos(int i_WP)
	{
		Vector3 v3 = Vector3.zero;
		// Any out-of-range index, including a negative one, gives Vector3.zero.
		if (i_WP < gkLRdata.plv3Points.Count)
		{
			v3 = gkLRdata.plv3Points[i_WP];
		}
		
		return v3;
	}
	public static void	vGetPaths()
	{		
		List<WP_Editor.kWayPoint>	pl_WP	= new List<kWayPoint>();
		GameObject[]  				list_WP	= GameObject.FindGameObjectsWithTag(kVarsWP.SZ_tgWaypoint) ;		
		foreach (GameObject 		oWP		in list_WP)
		{
			WP_Editor.kWayPoint kWP = oWP.GetComponent<WP_Editor.kWayPoint>();
			
			if (kWP != null)
			{
				pl_WP.Add(kWP);
			}
		}
	}
	
	public float		fDstPkms(float f_Pk1_m, float f_Pk2_m)
	{
		return Mathf.Abs(f_Pk1_m - f_Pk2_m);
	}
	
}
