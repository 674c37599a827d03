/*
 * Lowers or raises a group of building transforms along a direction at a set speed, but only after
 * the shader change on gscChShader reports it has ended. Awake records each target's starting
 * height and gives building-tagged renderers a front texture. Start shows the LED object and takes
 * the travel distance from the height gap between two points. On each frame of a move, speed times
 * delta time is added, every target is moved, and target and LED visibility are updated.
 * vSwapVisible starts the opposite move only when no move is running.
 */
using UnityEngine;

public class scpHideWorld : MonoBehaviour {
	[SerializeField] Transform gtLED = null;
	[SerializeField] Transform[] gatTargets = null;
	[SerializeField] float[] gafPosIni = null;
	[SerializeField] private Transform[] gatPoints = null;				// Used to move up / down
	[SerializeField] private bool gbShow = false;

	[SerializeField] private scpShChangeCW gscChShader = null;
	[SerializeField] private Texture2D[] gatxFronts = null;
	[SerializeField] private int giTxId = 0;
	private float gfDist = 0f, gfDelta = 0f;
	[SerializeField] private Vector3 gv3Dir = new Vector3(0f,1f,0f);
	[SerializeField] private float gfDelay_s = 5f;
	[SerializeField] [Range(0.1f, 10f)] private float gfSpeed = 1f;
	[SerializeField] private string gszTgBuilding = kVars.SZ_tgBuilding;
	[SerializeField] private bool gbSameTexture = true;
	bool gbChanging = true;

	void Awake() {
		vSetTExture(giTxId, gbSameTexture);
	}

	void Start() {
		kVars.vSetActive(gtLED, true);
		// Travel distance is point 0's height minus point 1's; for example, points at heights 10
		// and 2 give 8 units.
		gfDist = gatPoints[0].position.y - gatPoints[1].position.y;
	}

	void Update() {
		if (!gscChShader.pbEnded) return;
		// gbChanging starts true, so once the shader ends, a move in the direction of the
		// inspector's gbShow runs from the recorded positions.
		if (gbChanging) vMove();
	}

	void vStart() {
		vMove(gbShow);
	}

	void vMove(bool b_Show) {
		gbShow = b_Show;
		gfDelta = 0f;
		gbChanging = true;
	}

	void vMove() {
		float fDelta = gfSpeed * Time.deltaTime;
		gfDelta += fDelta;
		for(int i = 0; i < gatTargets.Length; i++) {
			// Hiding lowers each target from its start by gfDelta; showing starts gfDist below and
			// rises back to the start. Each target keeps its own x and z.
			float fPos = gafPosIni[i] - (!gbShow ? gfDelta : gfDist - gfDelta);
			gatTargets[i].position = Vector3.Scale(gatTargets[i].position, new Vector3(1f, 0f, 1f)) + fPos * gv3Dir;
		}
		// Moving continues while the total delta is at most the distance; with gfDist 8 and speed
		// 1, a move takes just over 8 seconds. When it ends, the targets stay active only if
		// shown, and the LED turns off.
		gbChanging = gfDelta <= gfDist;
		foreach(Transform t in gatTargets) {
			kVars.vSetActive(t, gbChanging || gbShow);
		}
		kVars.vSetActive(gtLED, gbChanging);
	}

	public void vSwapVisible() {
		if (gbChanging) return;
		vMove(!gbShow);
	}

	private void vSetTExture(int i_Id, bool b_Same) {
		//Set initial positions and the loaded texture for each building
		gafPosIni = new float[gatTargets.Length];
		// An out-of-range id, such as -1, picks a random texture index; the integer Random.Range
		// never returns gatxFronts.Length.
		int i = (i_Id < gatxFronts.Length && i_Id >= 0) ? i_Id : UnityEngine.Random.Range(0, gatxFronts.Length);
		for (int j=0; j < gatTargets.Length; j++) {
			gafPosIni[j] = gatTargets[j].position.y;
			//change texture if needed
			Renderer[] r = gatTargets[j].GetComponentsInChildren<Renderer>(true);
			foreach (Renderer child in r) {
				if (child.transform.tag == gszTgBuilding) {
					// With b_Same false and an out-of-range id, each building renderer draws its
					// own random texture; otherwise they all share index i.
					if (!b_Same) {
						i = (i_Id < gatxFronts.Length && i_Id >= 0) ? i_Id : UnityEngine.Random.Range(0, gatxFronts.Length);
						child.material.mainTexture = gatxFronts[i];
					} else {
						child.material.mainTexture = gatxFronts[i];
					}
				}
			}
		}
	}
}
