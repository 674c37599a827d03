/*
 * Builds a flat square grid of giDimension by giDimension cells at Start, optionally scaled, and
 * assigns it to the MeshFilter; if terrain is enabled it then raises the interior points with
 * Perlin noise. vCreateMesh first lays out the grid points, then copies each triangle's three
 * corners into their own vertices, so no vertex is shared and the index array is just 0 to n-1.
 * vMakeTerrain reads that mesh back from the filter and rewrites its heights.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public class scpMeshGenerator : MonoBehaviour
{
    [SerializeField]
    [Range(1, 100)]
    private int giDimension;
    [SerializeField]
    private bool gbIsTerrain;
    [SerializeField]
    private float gfTerrainPower;
    [SerializeField]
    private bool gbSaveMesh;
    [SerializeField]
    [Range(0.1f, 100f)]
    private float	gfScale			= 1f;

    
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
        // There are (d+1)² points, with x outer and z inner, so point (x,z) sits at index
        // x*(d+1)+z; d=2 gives 9 points.
        var oVertices = new Vector3[(int)System.Math.Pow(giDimension + 1, 2)];
        var oIndex = 0;
        for (var x = 0; x <= giDimension; x++)
        {
            for (var z = 0; z <= giDimension; z++)
            {
                oVertices[oIndex] = new Vector3(x, 0f, z);
                oIndex++;
            }
        }
        var oMesh = new Mesh();
        //numberOfTriangles = 2 * (dimension)^2  ->  ogni quadro ha n numero di triangoli e ogni triangolo n numero di vertici
        var oTriangle = new Vector3[6 * (int)System.Math.Pow(giDimension, 2)];
        var j = 0;
        for (var z = 0; z < giDimension; z++)
        {
            for (var x = 0; x < giDimension; x++)
            {                
                // x + z*d + z equals x + z*(d+1), a cell corner with the roles of x and z swapped;
                // +1, +d+2 and +d+1 reach the other three corners, giving two triangles and six
                // copied vertices per cell.
                oTriangle[j] = oVertices[x + z * giDimension + z];
                j++;
                oTriangle[j] = oVertices[x + z * giDimension + z + 1];
                j++;
                oTriangle[j] = oVertices[x + z * giDimension + z + giDimension + 2];
                j++;

                oTriangle[j] = oVertices[x + z * giDimension + z];
                j++;
                oTriangle[j] = oVertices[x + z * giDimension + z + giDimension + 2];
                j++;
                oTriangle[j] = oVertices[x + z * giDimension + z + giDimension + 1];
                j++;
            }
        }
        // Scaling the copied positions scales the whole plane: d=10 with scale 2 spans 0 to 20.
        if (gfScale != 1f)
        {

        	for (int i = 0; i < oTriangle.Length; i++)
			{
				oTriangle[i] *= gfScale;
			}
        }
        // d=100 gives 60000 vertices, under the 65535 limit of Mesh's default 16-bit index format.
        var oIndices = new int[6 * (int)System.Math.Pow(giDimension, 2)];
        for (int i = 0; i < oIndices.Length; i++)
        {
            oIndices[i] = i;
        }
        var uv = new Vector2[oTriangle.Length];
        for (var i = 0; i < uv.Length; i++)
        {
            // UVs use the scaled x and z, so a texture repeats once per world unit.
            uv[i] = new Vector2(oTriangle[i].x, oTriangle[i].z);
        }
        oMesh.vertices	= oTriangle	;
        oMesh.triangles	= oIndices	;
        oMesh.uv		= uv		;        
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
		var	 oMesh 		= GetComponent<MeshFilter>().mesh	;
		var	 asvVertices= oMesh.vertices					;
		var	 asvNewVertices	= new Vector3[asvVertices.Length]	;
        for (int i = 0; i < asvNewVertices.Length; i++)
        {
			var pos = asvVertices[i];
            // Edge vertices stay at height 0; positions are scaled, so the far edge is at
            // giDimension * gfScale.
            if (pos.x !=0 && pos.z != 0 && pos.x != giDimension * gfScale && pos.z != giDimension * gfScale)
			{
				// The offsets keep samples off whole-number coordinates, where Mathf.PerlinNoise
				// returns the same value; equal positions get equal heights, so the unshared
				// copies of one grid point stay joined.
				asvVertices[i].y = Mathf.PerlinNoise(pos.x + 0.3f, pos.z + 0.1f) * gfTerrainPower;
			}
            asvNewVertices[i]	= asvVertices[i]			;
		}
        
		oMesh.vertices		= asvNewVertices				;

        oMesh.RecalculateNormals();

        gameObject.GetComponent<MeshFilter>().mesh = oMesh;            
    }
}
