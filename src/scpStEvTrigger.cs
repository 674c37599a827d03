/*
 * Moves a trigger along a route and places street events ahead of the player each time the
 * player's body enters it during a race. Each hit advances a counter and computes the next
 * distance along scpWPRoute. It then moves the trigger there and places the scpStreetEvs object
 * fDstTriggerStEvs before it. That object stays hidden until fStEvDelay_s has passed and
 * vNextStEvs starts the event.
 */
using UnityEngine;

public class scpStEvTrigger : MonoBehaviour
{
	[SerializeField]
	private kCarValues gscPlayerVals;

	[SerializeField]
	private scpStreetEvs gscStEvs;

	private Transform gtStEvs;

	[SerializeField]
	private scpWPRoute gscPath;

	[SerializeField]
	private float gfPkTot_m;

	[SerializeField]
	private Vector3 gv3OffSet = new Vector3(0f, -0.5f, 0f);

	[SerializeField]
	private Vector3 gv3Rotate = Vector3.zero;

	[SerializeField]
	private kVars.E_GameState geGS;

	private int giNStEvs;

	[Header("Next StEv != 0")]
	[SerializeField]
	private int giStEvNext = -1;

	private const float F_DstTrExit = 5f;

	private void Start()
	{
		gtStEvs = gscStEvs.transform;
		giNStEvs = 0;
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider x_Collider)
	{
		// geGS copies the current game state on every entry, even when the race is not on.
		geGS = kVars.peGameState;
		if (kVars.peGameState != kVars.E_GameState.eRaceOn)
		{
			return;
		}
		if (x_Collider.tag == kVars.SZ_tgBody && x_Collider.transform.parent.tag == kVars.SZ_Player)
		{
			vSetNewPosTr();
		}
	}

	private void vSetNewPosTr()
	{
		giNStEvs++;
		Singleton<scpSetStEvIcon>.Instance.vSetStEvId(giNStEvs);
		// The value is 0 once the counter reaches the level's iNStEvents, otherwise -1;
		// scpStreetEvs treats -1 as a random event.
		giStEvNext = ((giNStEvs != kGmParamsCtrlr.kCurr().iNStEvents) ? (-1) : 0);
		// Example: pfPk1erStEv 100, pfStEvsSpace 200, the second event and fDstVarPerc 10 give a
		// distance between 500 and 540.
		gfPkTot_m = kGmParamsCtrlr.pfPk1erStEv + giNStEvs * kGmParamsCtrlr.pfStEvsSpace * (1f + Random.Range(0f, kGmParamsCtrlr.kCurr().fDstVarPerc) / 100f);
		int i_WP;
		float r_Dist_m;
		Vector3 v3_WPos = gscPath.v3GetPathPosTot(gfPkTot_m, out i_WP, out r_Dist_m);
		transform.position = v3_WPos;
		vLookFront(transform, i_WP);
		float f_Pk_m = 0f;
		float f_DstCarGm = gfPkTot_m - kGmParamsCtrlr.kCurr().fDstTriggerStEvs - f_Pk_m;
		v3_WPos = gscPath.v3GetPathPosTot(f_DstCarGm, out i_WP, out r_Dist_m);
		gtStEvs.position = v3_WPos + gv3OffSet;
		vLookFront(gtStEvs, i_WP);
		// Only the yaw of the look-at rotation is kept before gv3Rotate is applied.
		Vector3 v3Euler = Vector3.zero;
		v3Euler.y = gtStEvs.rotation.eulerAngles.y;
		gtStEvs.rotation = Quaternion.Euler(v3Euler);
		gtStEvs.Rotate(gv3Rotate);
		kVars.vSetActive(gtStEvs, false);
		Invoke("vNextStEvs", kGmParamsCtrlr.kCurr().fStEvDelay_s);
	}

	private void vNextStEvs()
	{
		kVars.vSetActive(gtStEvs, true);
		gscStEvs.vStartStreetEv(giStEvNext, gfPkTot_m);
	}

	public void vSetNewPos(float f_Pk)
	{
		gfPkTot_m = f_Pk;
		int i_WP;
		float r_Dist_m;
		Vector3 v3_WPos = gscPath.v3GetPathPosTot(gfPkTot_m, out i_WP, out r_Dist_m);
		transform.position = v3_WPos;
		vLookFront(transform, i_WP);
	}

	private void vLookFront(Transform t_Obj, int i_WP)
	{
		Vector3 v3_WPos = gscPath.v3GetWPPos(i_WP);
		t_Obj.LookAt(v3_WPos);
	}
}
