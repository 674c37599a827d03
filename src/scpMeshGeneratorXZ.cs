/*
 * Builds a flat grid of giDimensionX by giDimensionZ cells at Start, gives every triangle its own
 * three vertices and assigns the mesh to the MeshFilter. When terrain is enabled, vMakeTerrain
 * reads the mesh back and lifts each vertex not on the grid border with Perlin noise.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class scpMeshGeneratorXZ : MonoBehaviour
{
    [SerializeField]
    [Range(1, 100)]
    private int	giDimensionX = 2;
    [SerializeField]
    [Range(1, 100)]
    private int	giDimensionZ = 4;
    [SerializeField]
    private bool gbIsTerrain;
    [SerializeField]
    private float gfTerrainPower;
    [SerializeField]
    private bool gbSaveMesh;
    public void Start()
    {
        vCreateMesh();
    }

    private void vCreateMesh()
    {
        var oMeshFilter = GetComponent<MeshFilter>();
        if (oMeshFilter == null)
        {
            Debug.LogError("MeshFilter not found!");
            return;
        }
        // Point (x,z) is stored at index x*(giDimensionZ+1)+z; the defaults 2 and 4 give 15
        // points.
        var oVertices = new Vector3[(giDimensionX + 1) * (giDimensionZ + 1)];
        var oIndex = 0;
        for (var x = 0; x <= giDimensionX; x++)
        {
            for (var z = 0; z <= giDimensionZ; z++)
            {
                oVertices[oIndex] = new Vector3(x, 0f, z);
                oIndex++;
            }
        }
        var oMesh		= new Mesh();
        var oTriangle	= new Vector3[6 * giDimensionX * giDimensionZ];
        var j			= 0;
        for (var x = 0; x < giDimensionX; x++)
        {
            for (var z = 0; z < giDimensionZ; z++)
            {
                // This is the index of corner (x,z); +1 is (x,z+1), +giDimensionZ+2 is (x+1,z+1)
                // and +giDimensionZ+1 is (x+1,z), giving two triangles per cell and 48 vertices
                // for the defaults.
                oTriangle[j] = oVertices[z + x * giDimensionZ + x];
                j++;
                oTriangle[j] = oVertices[z + x * giDimensionZ + x + 1];
                j++;
                oTriangle[j] = oVertices[z + x * giDimensionZ + x + giDimensionZ + 2];
                j++;

                oTriangle[j] = oVertices[z + x * giDimensionZ + x];
                j++;
                oTriangle[j] = oVertices[z + x * giDimensionZ + x + giDimensionZ + 2];
                j++;
                oTriangle[j] = oVertices[z + x * giDimensionZ + x + giDimensionZ + 1];
                j++;
            }
        }
        // The vertices are unshared, so the indices simply run from 0 to n-1.
        var oIndices = new int[6 * giDimensionX * giDimensionZ];
        for (var i = 0; i < oIndices.Length; i++)
        {
            oIndices[i] = i;
        }
        var oUvMap = new Vector2[oTriangle.Length];
        for (var i = 0; i < oUvMap.Length; i++)
        {
            oUvMap[i] = new Vector2(oTriangle[i].x, oTriangle[i].z);
        }
        oMesh.vertices	= oTriangle	;
        oMesh.triangles	= oIndices	;
        oMesh.uv		= oUvMap		;
        oMesh.RecalculateNormals();
        oMesh.RecalculateBounds();
        oMeshFilter.mesh = oMesh;
        if (gbIsTerrain)
        {
            vMakeTerrain();
        }
    }
    
    private void vMakeTerrain()
    {
        var mesh		= GetComponent<MeshFilter>().mesh;
        var vertices 	= mesh.vertices;
        var newVertices = new Vector3[vertices.Length];
        for (var i = 0; i < newVertices.Length; i++)
        {
			var v	= vertices[i];
            // The border test uses the unscaled grid sizes, which matches here because this class
            // applies no scale; noise depends only on position, so every copy of a grid point gets
            // the same height.
            if (v.x != 0 && v.z != 0 && v.x != giDimensionX && v.z != giDimensionZ)
			{
				v.y = Mathf.PerlinNoise(v.x + 0.3f, v.z + 0.1f) * gfTerrainPower;
			}
            newVertices[i] = v;
		}
        mesh.vertices = newVertices;


        mesh.RecalculateNormals();

        gameObject.GetComponent<MeshFilter>().mesh = mesh;
    }
}
