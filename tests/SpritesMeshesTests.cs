// Jobs `sprites` and `meshes` through the scenes the examples build.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class SpritesMeshesTests
{
	static void Near(Vector2 expected, Vector2 actual) { Assert.Equal(expected.x, actual.x, 3); Assert.Equal(expected.y, actual.y, 3); }

	[Fact]
	public void SheetsAndFramesAdvanceTogether()
	{
		Host.Reset();
		GameObject[] o = SpritesJob.Build(new Args(new string[0]));
		Material M(int i) { return o[i].GetComponent<Renderer>().sharedMaterial; }
		var frames = o[2].GetComponent<scpFrames>();
		Host.Frames(11, 0.1f);
		o[1].GetComponent<scpAnimateSpriteSheet>().vSetGifParams(new Vector4(2f, 2f, 2f, 1f), new Texture2D(4, 4));
		Host.Frames(44, 0.1f); // t = 5.5: both automatic players started at 5 s, cells of 0.2 s
		Near(new Vector2(1f / 3f, 0.5f), M(0).GetTextureScale("_MainTex"));
		Near(new Vector2(2f / 3f, 0.5f), M(0).GetTextureOffset("_MainTex"));
		Near(new Vector2(0.5f, 0f), M(1).GetTextureOffset("_MainTex")); // the sign ran once over its 4 cells
		Assert.Equal(2, SpritesJob.FrameIndex(frames));
		var textures = (Texture2D[])Inspector.Get(frames, "gatxImages");
		Assert.Equal(new[] { 8, 8, 8, 24 }, textures.Select(t => t.width));
		Assert.Equal(Color.green, textures[1].GetPixel(0, 0));
		Near(new Vector2(0.25f, 0f), M(3).GetTextureOffset("_MainTex")); // GIF cell 5 of 4x2: column 1, second row
		o[2].transform.position = new Vector3(100f, 0f, 0f);
		Host.Frames(5, 0.1f);
		Assert.Equal(2, SpritesJob.FrameIndex(frames)); // out of view: the index waits
		Assert.Equal(3, SpritesJob.FrameIndex(o[4].GetComponent<scpFrames>())); // run once: every image shown, stopped on the last
		var bare = SpritesJob.Quad("Bare", null).gameObject.AddComponent<scpAnimateSpriteSheet>(); // renderer not set in the inspector
		Texture2D tx = new Texture2D(4, 4);
		bare.vSetGifParams(new Vector4(2f, 2f, 2f, 1f), tx);
		Assert.Same(tx, bare.GetComponent<Renderer>().sharedMaterial.mainTexture);
	}

	[Fact]
	public void MeshesAreBuiltAndWaved()
	{
		Host.Reset();
		GameObject[] o = MeshesJob.Build(new Args(new[] { "n=2", "power=3", "x=2", "z=4" }));
		Host.Step(0.1f);
		Mesh grid = o[0].GetComponent<MeshFilter>().sharedMesh, sea = o[1].GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(24, grid.vertexCount);
		Assert.Equal(Enumerable.Range(0, 24), grid.triangles);
		Assert.All(grid.vertices, v => Assert.Equal(v.x == 1f && v.z == 1f ? Mathf.PerlinNoise(1.3f, 1.1f) * 3f : 0f, v.y));
		Assert.All(o[4].GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.Equal(v.x == 2f && v.z == 2f ? Mathf.PerlinNoise(2.3f, 2.1f) * 3f : 0f, v.y)); // scale 2: the edges stay flat
		Assert.Equal(grid.vertices.Select(v => new Vector2(v.x, v.z)), grid.uv);
		Assert.Equal(48, sea.vertexCount);
		Assert.Equal(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 1f) }, sea.vertices.Take(3).Select(v => new Vector3(v.x, 0f, v.z)));
		float y = sea.vertices[1].y;
		int id = new Mesh().GetInstanceID();
		Host.Frames(3, 0.1f);
		Assert.Equal(id + 1, new Mesh().GetInstanceID()); // the waves make no new mesh each frame
		Assert.NotEqual(y, o[1].GetComponent<MeshFilter>().sharedMesh.vertices[1].y);
		float y4 = 0.05f * (Mathf.Sin(0.4f + 1f) + Mathf.Sin(0.4f)) + Mathf.PerlinNoise(0.4f, 1f + 0.4f - 0.5f) * 0.2f;
		Assert.Equal(y4, o[1].GetComponent<MeshFilter>().sharedMesh.vertices[1].y, 4);
		Assert.Equal(y4, o[2].GetComponent<MeshFilter>().sharedMesh.vertices[1].y, 4); // the coroutine's phase grew by its 0.1 s wait on each pass

		o[3].SendMessage("OnDrawGizmosSelected");
		o[3].SendMessage("OnDrawGizmosSelected");
		GameObject plane = Host.Objects().Single(g => g.name == "Plane");
		Assert.Equal(new Vector3(10f, 5f, -1f), plane.transform.position);
		Assert.Equal(new Vector3(2f, 0f, 1f), plane.transform.localScale); // the 10-unit plane covers the 20 x 10 map
		Assert.Equal("mtPlane", plane.GetComponent<Renderer>().sharedMaterial.name);
	}
}
