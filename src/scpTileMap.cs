/*
 * Draws an editor grid for a tile map while the object is selected and builds a textured backing
 * plane under it. OnDrawGizmosSelected outlines a piColumns by piRows grid of pfTileWidth by
 * pfTileHeight tiles in the XY plane from the object's position. It marks pv3MarkerPosition with a
 * red cube, then calls vCreatePlane, which builds the plane only while goPlane is unset.
 */
using UnityEngine;

public class scpTileMap : MonoBehaviour
{
	[SerializeField]
	private GameObject[] gaoPrefabs;

	public GameObject poPrefabSelected;

	public int piRows = 10;

	public int piColumns = 20;

	public Vector3 pv3Rot = Vector3.zero;

	public float pfTileWidth = 1f;

	public float pfTileHeight = 1f;

	public Vector3 pv3MarkerPosition;

	[SerializeField]
	private Texture2D gtxImage;

	[SerializeField]
	private GameObject goPlane;

	[SerializeField]
	private Vector3 gv3PlaneScale = new Vector3(1f, 1f, 1f);

	private void OnDrawGizmosSelected()
	{
		float fMapWidth = piColumns * pfTileWidth;
		float fMapHeight = piRows * pfTileHeight;
		Vector3 v3Pos = transform.position;
		Gizmos.color = Color.white;
		Gizmos.DrawLine(v3Pos, v3Pos + new Vector3(fMapWidth, 0f, 0f));
		Gizmos.DrawLine(v3Pos, v3Pos + new Vector3(0f, fMapHeight, 0f));
		Gizmos.DrawLine(v3Pos + new Vector3(fMapWidth, 0f, 0f), v3Pos + new Vector3(fMapWidth, fMapHeight, 0f));
		Gizmos.DrawLine(v3Pos + new Vector3(0f, fMapHeight, 0f), v3Pos + new Vector3(fMapWidth, fMapHeight, 0f));
		Gizmos.color = Color.grey;
		// Interior lines start at 1 because the border already draws the edges at 0 and at the
		// full size.
		for (float fCol = 1f; fCol < piColumns; fCol += 1f)
		{
			Gizmos.DrawLine(v3Pos + new Vector3(fCol * pfTileWidth, 0f, 0f), v3Pos + new Vector3(fCol * pfTileWidth, fMapHeight, 0f));
		}
		for (float fRow = 1f; fRow < piRows; fRow += 1f)
		{
			Gizmos.DrawLine(v3Pos + new Vector3(0f, fRow * pfTileHeight, 0f), v3Pos + new Vector3(fMapWidth, fRow * pfTileHeight, 0f));
		}
		Gizmos.color = Color.red;
		// The 1.1 factor makes the marker's outline sit just outside the tile's edges.
		Gizmos.DrawWireCube(pv3MarkerPosition, new Vector3(pfTileWidth, pfTileHeight, 1f) * 1.1f);
		vCreatePlane(v3Pos, fMapWidth, fMapHeight);
	}

	public void vCreatePlane(Vector3 v3_Position, float f_MapWidth, float f_MapHeight)
	{
		// Because the plane is created only once, later changes to rows, columns or tile size do
		// not resize it.
		if (goPlane == null)
		{
			goPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
			goPlane.transform.Rotate(90f, 0f, 0f);
			goPlane.transform.position = v3_Position - 1f * transform.TransformDirection(Vector3.forward);
			// Example: 20 columns and 10 rows of 1-unit tiles centre the plane 10 and 5 units from
			// the start, with a scale of (2, 0, 1).
			goPlane.transform.position += new Vector3(f_MapWidth / 2f, f_MapHeight / 2f, 0f);
			// The primitive plane spans 10 units, so a tenth of the map size covers the map, times
			// gv3PlaneScale. The Y scale is always zero.
			goPlane.transform.localScale = new Vector3(f_MapWidth / 10f * gv3PlaneScale.x, 0f * gv3PlaneScale.y, f_MapHeight / 10f * gv3PlaneScale.z);
			Material mtPlane = new Material(Shader.Find("Unlit/Texture"));
			mtPlane.name = "mtPlane";
			if (gtxImage != null)
			{
				mtPlane.mainTexture = gtxImage;
			}
			Renderer scRndr = goPlane.GetComponent<Renderer>();
			if (scRndr == null)
			{
				scRndr = goPlane.AddComponent<Renderer>();
			}
			scRndr.material = mtPlane;
		}
	}
}
