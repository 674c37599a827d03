/*
 * Runs the same wave formula as the per-frame version, but in a MEC coroutine that rebuilds the
 * mesh only every gfDelay_s seconds, trading smoothness for fewer rebuilds.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class scpPerlinWavesCr : MonoBehaviour
{
	/// <summary>
	/// Tag given to the coroutine together with the object's instance ID when Start launches it.
	/// </summary>
	const string SZ_CrWaves = "CrWaves";

	[SerializeField] private float gfPerlinPower = 0.2f;
	[SerializeField] private float gfSinePower = 0.05f;
	/// <summary>
	/// Read once when Start launches the coroutine, so editing it later has no effect on the
	/// running loop.
	/// </summary>
	[SerializeField] private float gfDelay_s = 0.1f;

	private MeshFilter gscMeshFilter;

	void Start ()
	{
		gscMeshFilter = GetComponent<MeshFilter> ();

		Timing. RunCoroutine (ieCreateWaves(gfDelay_s), gameObject.GetInstanceID(), SZ_CrWaves);
	}

	void Update ()
	{
	}

	/// <summary>
	/// Same height formula as scpPerlinWaves; the phase grows by f_Delay_s on each pass, as
	/// scpPerlinWaves's grows with time.
	/// </summary>
	IEnumerator<float> ieCreateWaves (float f_Delay_s)
	{
		Mesh xNewMesh = new Mesh ();
		float fPhase = 0f;

		while (true) {
			xNewMesh = gscMeshFilter.mesh;

			Vector3[] av3BaseHeight = gscMeshFilter.mesh.vertices;
			Vector3[] av3Vertices = new Vector3[av3BaseHeight.Length];

			for (int i = 0; i < av3Vertices.Length; i++) {
				Vector3 v3Vertex = av3BaseHeight [i];
				v3Vertex.y = gfSinePower * Mathf.Sin (fPhase + (v3Vertex.z * 1));//sine wave equation
				v3Vertex.y = v3Vertex.y + gfSinePower * Mathf.Sin (fPhase + (v3Vertex.x * 1));//sine wave equation
				v3Vertex.y = v3Vertex.y + Mathf.PerlinNoise (v3Vertex.x + fPhase,
					v3Vertex.z + fPhase - .5f) * gfPerlinPower;//perlin noise addition
				av3Vertices [i] = v3Vertex;
			}

			xNewMesh.vertices = av3Vertices;
			xNewMesh.RecalculateBounds ();
			xNewMesh.RecalculateNormals ();
			gscMeshFilter.mesh = xNewMesh;

			// The phase grows after the wait, so with the default delay the passes use phases 0,
			// 0.1, 0.2 and so on.
			yield return Timing. WaitForSeconds (f_Delay_s);
			fPhase += f_Delay_s;
		}
	}
}
