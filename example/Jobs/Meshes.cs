// Job `meshes`: scpMeshGenerator (terrain, unscaled and scaled), scpMeshGeneratorXZ with scpPerlinWaves and with scpPerlinWavesCr, scpTileMap's plane.
using System;
using System.Linq;
using UnityEngine;
using static Example.EffectsKit;

namespace Example
{
	public static class MeshesJob
	{
		// The scene: two terrain grids (unscaled and scaled), two seas (waves each frame / by coroutine) and a tile map.
		public static GameObject[] Build(Args a)
		{
			// All five objects start inactive, so every component's fields are set before
			// SetActive at the end of Build runs its Awake and OnEnable.
			GameObject grid = Host.Inactive("Grid"), scaled = Host.Inactive("GridScaled"), sea = Host.Inactive("Sea"), seaCr = Host.Inactive("SeaCr"), map = Host.Inactive("Map");
			// The two grids differ only in gfScale: 1 for "Grid", and the "scale" argument (2 by
			// default) for "GridScaled". This lets their bounds and raised vertices be compared.
			foreach ((GameObject g, float s) in new[] { (grid, 1f), (scaled, a.Float("scale", 2f)) })
				Inspector.Set(g.AddComponent<scpMeshGenerator>(), "giDimension", a.Int("n", 2), "gbIsTerrain", a.Bool("terrain", true), "gfTerrainPower", a.Float("power", 3f), "gfScale", s);
			// Both seas get the same x-by-z grid (2 by 4 by default); only the wave component
			// added next differs.
			foreach (GameObject s in new[] { sea, seaCr }) Inspector.Set(s.AddComponent<scpMeshGeneratorXZ>(), "giDimensionX", a.Int("x", 2), "giDimensionZ", a.Int("z", 4));
			Inspector.Set(sea.AddComponent<scpPerlinWaves>(), "gfPerlinPower", a.Float("perlin", 0.2f), "gfSinePower", a.Float("sine", 0.05f));
			Inspector.Set(seaCr.AddComponent<scpPerlinWavesCr>(), "gfPerlinPower", a.Float("perlin", 0.2f), "gfSinePower", a.Float("sine", 0.05f), "gfDelay_s", a.Float("delay", 0.1f));
			map.transform.position = new Vector3(a.Float("map-x", 0f), 0f, 0f);
			// gtxImage is a 2x2 gray texture, and pfTileWidth defaults to 1.
			Inspector.Set(map.AddComponent<scpTileMap>(), "gtxImage", Filled("tiles", 2, 2, (x, y) => Color.gray), "pfTileWidth", a.Float("tile", 1f));
			// The array order fixes Run's indexes: o[0] Grid, o[1] Sea, o[2] SeaCr, o[3] Map, o[4]
			// GridScaled.
			var all = new[] { grid, sea, seaCr, map, scaled };
			foreach (GameObject go in all) go.SetActive(true);
			return all;
		}

		static Mesh M(GameObject go) { return go.GetComponent<MeshFilter>().sharedMesh; }

		[Job("meshes")]
		static void Run(Args a)
		{
			GameObject[] o = Build(a);
			// One 0.1 s step runs the components' start-up before the meshes are read.
			Host.Step(0.1f);
			// The meshes are printed in the order Grid, GridScaled, Sea.
			foreach (GameObject go in new[] { o[0], o[4], o[1] })
			{
				Mesh m = M(go);
				Vector3[] v = m.vertices;
				Console.WriteLine(go.name + ": " + m.vertexCount + " vertices, " + m.triangles.Length / 3 + " triangles, first " + string.Join(" ", v.Take(3)) + ", uv[2] " + m.uv[2] + ", normal[0] " + m.normals[0] + ", bounds " + m.bounds.min + ".." + m.bounds.max);
			}
			// Only vertices with nonzero y are listed, with duplicates removed; DefaultIfEmpty
			// prints "none, flat" when every vertex has y == 0.
			foreach (GameObject go in new[] { o[0], o[4] })
				Console.WriteLine(go.name + " terrain, raised vertices (x,z)=y: " + string.Join(" ", M(go).vertices.Where(p => p.y != 0f).Select(p => "(" + p.x + "," + p.z + ")=" + p.y.ToString("0.###")).Distinct().DefaultIfEmpty("none, flat")));
			// Watch samples vertex[1].y of both seas every 0.1 s for "seconds" (0.5 by default).
			// This puts the per-frame waves beside the coroutine ones with their gfDelay_s.
			new Watch()
				.Add("scpPerlinWaves   vertex[1].y", () => M(o[1]).vertices[1].y.ToString("0.####"))
				.Add("scpPerlinWavesCr vertex[1].y", () => M(o[2]).vertices[1].y.ToString("0.####"))
				.Run(a.Float("seconds", 0.5f), 0.1f)
				.Print();

			o[3].SendMessage("OnDrawGizmosSelected"); // the editor draws the selected map's gizmos
			GameObject plane = (GameObject)Inspector.Get(o[3].GetComponent<scpTileMap>(), "goPlane");
			Renderer r = plane.GetComponent<Renderer>();
			Console.WriteLine("scpTileMap plane at " + plane.transform.position + ", rotation " + plane.transform.eulerAngles + ", scale " + plane.transform.localScale + ", material " + r.sharedMaterial.name + " (" + r.sharedMaterial.shader.name + ", " + r.sharedMaterial.mainTexture.name + ")");
			// The second draw, with the count of "Plane" objects and the check against the first
			// plane, shows whether goPlane is reused.
			o[3].SendMessage("OnDrawGizmosSelected");
			// The (object) cast makes == compare references rather than use UnityEngine.Object's
			// operator.
			Console.WriteLine("drawn again: planes in the scene " + Host.Objects().Count(g => g.name == "Plane") + ", same plane: " + (Inspector.Get(o[3].GetComponent<scpTileMap>(), "goPlane") == (object)plane));
		}
	}
}
