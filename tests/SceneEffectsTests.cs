// Jobs `signals`, `camshot` and `curved-world` through the scenes the example builds.
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

public class SceneEffectsTests
{
	/// <summary>
	/// Name of the main texture on the renderer's own material instance.
	/// </summary>
	static string Tex(Renderer r) { return r.material.mainTexture.name; }

	[Fact]
	public void LightsCycleSignsAndSkinsAreSet()
	{
		Host.Reset();
		// The lights run green 2 s, yellow 1 s and red 3 s: a 6 s cycle.
		SignalsJob.Scene s = SignalsJob.Build(new Args(new[] { "green=2", "yellow=1", "red=3", "skin=-1", "limit=40", "wheel=0" }));
		Assert.Equal("on_green,off_yellow,off_red", string.Join(",", s.lamps.Select(Tex)));
		// At 2 s green ends and yellow comes on.
		Host.Frames(4, 0.5f);
		Assert.Equal("off_green,on_yellow,off_red", string.Join(",", s.lamps.Select(Tex)));
		// At 3 s the light is red, and the sign shows red with it.
		Host.Frames(2, 0.5f);
		Assert.Equal("sign_red", Tex(s.sign.GetComponentInChildren<Renderer>()));
		// At 6 s the red phase ends and green is back.
		Host.Frames(6, 0.5f);
		Assert.Equal("on_green", Tex(s.lamps[0]));
		Renderer sl = s.speed.GetComponentInChildren<Renderer>();
		Assert.Equal("sl_40", Tex(sl));
		s.speed.vSetSpeed(0);
		// Limits without a texture of their own, such as 0 and 70, fall back to sl_other.
		Assert.Equal("sl_other", Tex(sl));
		s.speed.vSetSpeed(70);
		Assert.Equal("sl_other", Tex(sl));
		Renderer body = s.skin.GetComponentInChildren<Renderer>();
		// A skin of -1 lets the component pick one, so only the prefix is checked.
		Assert.StartsWith("skin_", Tex(body));
		s.skin.vSetSkin(12);
		s.skin.vSetSkinTL(kVars.E_ModeTL.eYellow);
		Assert.Equal("skinTL_yellow", Tex(body));
		s.skin.vSetSkinTL(kVars.E_ModeTL.eNone);
		// eNone ends the traffic-light skin and restores the one set by vSetSkin.
		Assert.Equal("skin_2", Tex(body));
		Assert.True(s.body.enabled);
		// wheel=0 leaves the body shown and every wheel hidden.
		Assert.All(s.wheels, w => Assert.False(w.enabled));
		Assert.Equal("gif_train", s.gif.GetComponentInChildren<Renderer>().sharedMaterial.mainTexture.name);
	}

	[Fact]
	public void FinePhotoIsRenderedShownAndSavedAsPng()
	{
		Host.Reset();
		// A unique temporary folder keeps runs apart. It is deleted at the end.
		string dir = Path.Combine(Path.GetTempPath(), "camshot-test-" + System.Guid.NewGuid().ToString("N"));
		CamShotJob.Scene s = CamShotJob.Build(new Args(new[] { "dir=" + dir, "share=0.05", "r=1", "aa=2" }));
		// No fine means no photo file.
		s.shot.vCamPhoto(kVars.E_Multas.eNone);
		Host.Frames(3, 0.02f);
		Assert.Empty(Directory.GetFiles(Path.Combine(dir, "screenshots")));
		s.shot.vCamPhoto(kVars.E_Multas.eSL);
		Host.Frames(2, 0.02f);
		Assert.Equal("icon_speed", s.icon.sprite.name);
		Assert.True(s.photo.transform.parent.gameObject.activeSelf);
		// After the shot the camera is off again and anti-aliasing is back at the asked 2.
		Assert.False(s.shot.GetComponent<Camera>().enabled);
		Assert.Equal(2, QualitySettings.antiAliasing);
		string file = Directory.GetFiles(Path.Combine(dir, "screenshots")).Single();
		// The file name carries the 64×36 size and a timestamp.
		Assert.Matches(@"screen_64x36_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", file);
		byte[] png = File.ReadAllBytes(file);
		// The first four bytes are the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		Assert.Equal(new Color(1f, 0.2f, 0.1f), s.photo.sprite.texture.GetPixel(10, 10));
		Directory.Delete(dir, true);
	}

	[Fact]
	public void PhotosAreSavedWithoutAScreenshotsFolderAndTheLastOneIsFreed()
	{
		Host.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "camshot-test-" + System.Guid.NewGuid().ToString("N"));
		CamShotJob.Scene s = CamShotJob.Build(new Args(new[] { "dir=" + dir, "aa=2" }));
		// Removes the screenshots folder to check that saving recreates it.
		Directory.Delete(Path.Combine(dir, "screenshots"));
		s.shot.vCamPhoto(kVars.E_Multas.eSL);
		s.shot2.vCamPhoto();
		Host.Frames(15, 0.02f);
		Assert.Equal((2, 2), (Directory.GetFiles(Path.Combine(dir, "screenshots")).Length, QualitySettings.antiAliasing));
		Assert.False(s.shot2.GetComponent<Camera>().enabled);
		Sprite first = s.photo.sprite;
		Texture2D firstTexture = first.texture;
		s.shot.vCamPhoto(kVars.E_Multas.eTL);
		Host.Frames(3, 0.02f);
		// Unity's overloaded == reports destroyed objects as null.
		Assert.True(first == null && firstTexture == null);   // the earlier photo and its texture are destroyed
		Directory.Delete(dir, true);
	}

	[Fact]
	public void CurveReachesCollectedMaterialsAndBuildingsSinkAndRise()
	{
		Host.Reset();
		CurvedWorldJob.Scene s = CurvedWorldJob.Build(new Args(new[] { "delay=1", "max=3", "depth=4", "speed=4" }));
		s.slider.value = 2f;
		// At 0.4 s the 1 s delay has not passed, so the curvature is still 0.
		Host.Frames(4, 0.1f);
		Assert.All(s.curved, r => Assert.Equal(0f, r.material.GetFloat("_Curvature")));
		Host.Frames(8, 0.1f);
		// By 1.2 s the curved-world materials reach the maximum of 3. The plain renderer stays at
		// 0.
		Assert.All(s.curved, r => Assert.Equal(3f, r.material.GetFloat("_Curvature")));
		Assert.Equal(0f, s.plain.material.GetFloat("_Curvature"));
		Host.Frames(12, 0.1f);
		Assert.False(s.rows[0].gameObject.activeSelf);
		Assert.False(s.led.gameObject.activeSelf);
		s.hide.vSwapVisible();
		Host.Frames(5, 0.1f);
		Assert.True(s.led.gameObject.activeSelf);
		// A depth of 4 half undone leaves the row at -2.
		Assert.Equal(-2f, s.rows[1].position.y, 3);
		s.hide.vSwapVisible();
		Host.Frames(8, 0.1f);
		Assert.True(s.rows[0].gameObject.activeSelf);
		Assert.False(s.led.gameObject.activeSelf);
		// After rising, the row is back near 0: within one 0.1 s step at speed 4, so at most 0.4.
		Assert.InRange(s.rows[0].position.y, -0.001f, 0.401f);
		s.factor.vSetCrvFactorLimits(new Vector3(-3f, 1f, 3f));
		Host.Frames(1, 0.1f);
		// New limits take effect on the next frame and set the curvature to 1.
		Assert.All(s.curved, r => Assert.Equal(1f, r.material.GetFloat("_Curvature")));
	}

	[Fact]
	public void BuildingsSinkInPlace()
	{
		Host.Reset();
		CurvedWorldJob.Scene s = CurvedWorldJob.Build(new Args(new[] { "delay=0.1", "depth=4", "speed=4" }));
		// Moves the row so sinking can be checked to keep its x and z.
		s.rows[1].position = new Vector3(3f, 0f, 7f);
		Host.Frames(5, 0.1f);
		Assert.Equal((3f, 7f), (s.rows[1].position.x, s.rows[1].position.z));
		Assert.True(s.rows[1].position.y < 0f);
	}

	[Fact]
	public void OnlyTheCurvedWorldMaterialOfARendererIsCurved()
	{
		Host.Reset();
		CurvedWorldJob.Scene s = CurvedWorldJob.Build(new Args(new[] { "delay=0.5", "max=3" }));
		var both = new GameObject("SignAndPole").AddComponent<MeshRenderer>();
		// One renderer with two materials: only the curved-world shader's material gets the
		// curvature.
		both.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Custom/shCurvedWorld")) };
		Host.Frames(8, 0.1f);
		Assert.Equal((0f, 3f), (both.materials[0].GetFloat("_Curvature"), both.materials[1].GetFloat("_Curvature")));
	}

	[Fact]
	public void ARemovedSignLeavesTheOtherLightsCycling()
	{
		Host.Reset();
		SignalsJob.Scene s = SignalsJob.Build(new Args(new[] { "green=2", "yellow=1", "red=3" }));
		Object.Destroy(s.sign.gameObject);
		// Destroying the sign must not stop the lamps from cycling.
		Host.Frames(4, 0.5f);
		Assert.Equal("off_green,on_yellow,off_red", string.Join(",", s.lamps.Select(Tex)));
	}
}
