using UnityEngine;

public class scpTileMap : MonoBehaviour
{
	[SerializeField]
	private GameObject[] gaoPrefabs;

	public GameObject poPrefabSelected;

	public int piRows;

	public int piColumns;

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

	public scpTileMap()
	{
		piColumns = 20;
		piRows = 10;
	}

	/// <summary>
	/// Draws the grid in the XY plane, one line per tile edge. With the defaults, 20 x 10 tiles of
	/// 1 unit give a 20 x 10 outline.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		float num = (float)piColumns * pfTileWidth;
		float num2 = (float)piRows * pfTileHeight;
		Vector3 position = base.transform.position;
		Gizmos.color = Color.white;
		Gizmos.DrawLine(position, position + new Vector3(num, 0f, 0f));
		Gizmos.DrawLine(position, position + new Vector3(0f, num2, 0f));
		Gizmos.DrawLine(position + new Vector3(num, 0f, 0f), position + new Vector3(num, num2, 0f));
		Gizmos.DrawLine(position + new Vector3(0f, num2, 0f), position + new Vector3(num, num2, 0f));
		Gizmos.color = Color.grey;
		for (float num3 = 1f; num3 < (float)piColumns; num3 += 1f)
		{
			Gizmos.DrawLine(position + new Vector3(num3 * pfTileWidth, 0f, 0f), position + new Vector3(num3 * pfTileWidth, num2, 0f));
		}
		for (float num4 = 1f; num4 < (float)piRows; num4 += 1f)
		{
			Gizmos.DrawLine(position + new Vector3(0f, num4 * pfTileHeight, 0f), position + new Vector3(num, num4 * pfTileHeight, 0f));
		}
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(pv3MarkerPosition, new Vector3(pfTileWidth, pfTileHeight, 1f) * 1.1f);
		// The plane is built from the gizmo callback, so it appears once the object is selected in
		// the editor.
		vCreatePlane(position, num, num2);
	}

	public void vCreatePlane(Vector3 v3_Position, float f_MapWidth, float f_MapHeight)
	{
		// Builds the plane only once; an assigned goPlane blocks rebuilding.
		if (!(goPlane != null))
		{
			Vector3 vector = v3_Position + new Vector3(0f, f_MapHeight, 0f);
			_ = v3_Position + new Vector3(f_MapWidth, 0f, 0f);
			goPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
			// The primitive plane lies in XZ; rotating 90 degrees about X stands it up to face the
			// XY grid.
			goPlane.transform.Rotate(90f, 0f, 0f);
			// Pushes the plane one unit back along the object's forward, so it lies behind the
			// grid lines.
			goPlane.transform.position = v3_Position - 1f * base.transform.TransformDirection(Vector3.forward);
			// Moves the plane to the map centre. Example: a 20 x 10 map is centred at +10, +5.
			goPlane.transform.position += new Vector3(f_MapWidth / 2f, f_MapHeight / 2f, 0f);
			// The primitive plane spans 10 units, so a tenth of the map size covers the map, times
			// gv3PlaneScale. The Y scale is always zero.
			goPlane.transform.localScale = new Vector3(f_MapWidth / 10f * gv3PlaneScale.x, 0f * gv3PlaneScale.y, f_MapHeight / 10f * gv3PlaneScale.z);
			Material material = new Material(Shader.Find("Unlit/Texture"));
			material.name = "mtPlane";
			if (gtxImage != null)
			{
				material.mainTexture = gtxImage;
			}
			Renderer renderer = goPlane.GetComponent<Renderer>();
			if (renderer == null)
			{
				renderer = goPlane.AddComponent<Renderer>();
			}
			renderer.material = material;
		}
	}
}
