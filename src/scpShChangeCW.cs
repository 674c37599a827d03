/*
 * Gathers every scene material that uses the curved-world shader once, after a delay, then pushes
 * pfCurve into their _Curvature property whenever it differs from the last applied value. Update
 * drives the change, and vSetNewCurve writes both fields so the check settles.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using calraNix;

public class scpShChangeCW : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Slider guislCurve;
    [SerializeField] List<Material> glmtMats;
    [SerializeField] Shader gxShaderCW;

    public float pfCurve = 0;
    /// <summary>
    /// Last curvature written to the materials; Update compares it with pfCurve by exact float
    /// equality.
    /// </summary>
    [SerializeField] private float gfCurveCurr = 0;

    public bool pbEnded = false;

    [SerializeField] string gszShaderName = "Custom/shCurvedWorld";
    /// <summary>
    /// Seconds before the one-time scan; objects spawned after the scan are never added to the
    /// list.
    /// </summary>
    [SerializeField] float gfGetMatDelay = 10f;

    // INIT/END
    void Start()
    {
        pbEnded = false;

        if (gxShaderCW == null) {
            gxShaderCW = Shader.Find(gszShaderName);
        }

        gfCurveCurr = pfCurve;
        // fill array
        Invoke("vFindMaterialsCW", gfGetMatDelay);
    }

    // UPDATE
    void Update()
    {
        if (pfCurve != gfCurveCurr)
            vSetNewCurve(pfCurve);
    }

    //--------------------------------------------------------------------------------------
    // ---- Custom ----
    // Finds Materials connected to Shader [gxShaderCW] via Scene
    private void vFindMaterialsCW()
    {
        float fCurveMin = float.MaxValue;
        int i = 0;

        Scene scene = SceneManager.GetActiveScene();
        foreach (GameObject go in scene.GetRootGameObjects())
        {
            // Passing true also collects renderers on inactive children.
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
            for (int j = 0; j < renderers.Length; j++)
            {
                // Renderer.materials hands back per-renderer instances, so the list holds those
                // copies and curvature changes reach only them.
                for (int k = 0; k < renderers[j].materials.Length; k++)
                {
                    if (renderers[j].materials[k].shader == gxShaderCW)
                    {
                        // we don't want them sorted!
                        glmtMats.Add(renderers[j].materials[k]);

                        fCurveMin = Mathf.Min(fCurveMin, glmtMats[i].GetFloat("_Curvature"));
                        i++;
                    }
                }
            }
        }

        pbEnded = true;

        if (guislCurve != null) guislCurve.value = guislCurve.maxValue;

        kVars.vShowConsoleMsg("Curved World 4Y!!!");
    }
    //
    // Sets new curvature:: IN -> f_CurveNew
    public void vSetNewCurve(float f_CurveNew)
    {
        // With no shader assigned or found by name, curvature changes are ignored and pfCurve
        // stays as set.
        if (gxShaderCW == null)
            return;

        gfCurveCurr = f_CurveNew;
        pfCurve = gfCurveCurr;

        for (int i = 0; i < glmtMats.Count; i++)
        {
            if (glmtMats[i] != null && glmtMats[i].shader == gxShaderCW)
            {
                glmtMats[i].SetFloat("_Curvature", f_CurveNew);
            }

        }
    }
}
