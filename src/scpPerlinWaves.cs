/*
 * Animates a mesh like water: every frame each vertex height is rebuilt from two sine waves, along
 * z and along x, plus Perlin noise, all shifted by the seconds elapsed since Start.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class scpPerlinWaves : MonoBehaviour {

	[SerializeField] private float gfPerlinPower = 0.2f;
	[SerializeField] private float gfSinePower = 0.05f;

	private float gfCurrentTime;

	private MeshFilter gscMeshFilter;

	void Start () {
		gscMeshFilter = GetComponent<MeshFilter>();

		if (gscMeshFilter == null) {
			Debug.LogError("MeshFilter not found!");
		}

		gfCurrentTime = 0;
	}

	void Update () {
		vCreateWaves();
	}

	void vCreateWaves() {
		Mesh xMesh = gscMeshFilter.mesh;

		Vector3[] av3BaseHeight = gscMeshFilter.mesh.vertices;
		Vector3[] av3Vertices = new Vector3[av3BaseHeight.Length];

		gfCurrentTime += Time.deltaTime;
		for (int i = 0; i < av3Vertices.Length; i++) {
			Vector3 v3Vertex = av3BaseHeight[i];
			// Base y is overwritten, so heights never accumulate; at time 0 a vertex at x=0, z=0
			// gets 0 from both sines and only the noise term.
			v3Vertex.y = gfSinePower * Mathf.Sin (gfCurrentTime + (v3Vertex.z * 1)); //sine wave equation
			v3Vertex.y = v3Vertex.y + gfSinePower * Mathf.Sin(gfCurrentTime + (v3Vertex.x * 1));//sine wave equation
			v3Vertex.y = v3Vertex.y + Mathf.PerlinNoise (v3Vertex.x + gfCurrentTime,
				v3Vertex.z + gfCurrentTime - .5f) * gfPerlinPower; //perlin noise addition
			av3Vertices [i] = v3Vertex;
		}

		xMesh.vertices = av3Vertices;
		xMesh.RecalculateBounds ();
		xMesh.RecalculateNormals ();
		gscMeshFilter.mesh = xMesh;
	}
}
