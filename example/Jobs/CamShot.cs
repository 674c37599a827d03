// Job `camshot`: scpCamShot (a fine's photo with its icon) and scpCamShot2 (a plain photo) rendering their camera into a texture,
// showing it and saving it as a real PNG under Application.dataPath/screenshots.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class CamShotJob
	{
		public sealed class Scene { public scpCamShot shot; public scpCamShot2 shot2; public Image photo, icon, photo2; public string folder; }

		static Image Panel(string name, out Image second, string secondName)
		{
			Transform panel = new GameObject(name + "Panel").transform;
			Image img = new GameObject(name).AddComponent<Image>();
			img.transform.SetParent(panel, false);
			second = secondName == null ? null : new GameObject(secondName).AddComponent<Image>();
			second?.transform.SetParent(panel, false);
			return img;
		}

		static GameObject Cam(string name, Color background, float share)
		{
			GameObject go = Host.Inactive(name);
			Camera cam = go.AddComponent<Camera>();
			cam.backgroundColor = background; cam.clearFlags = CameraClearFlags.SolidColor; cam.rect = new Rect(0f, 0f, share, share);
			return go;
		}

		// Two snapshot cameras with their photo panels; the project's folder (Application.dataPath here) holds a screenshots folder.
		public static Scene Build(Args a)
		{
			var s = new Scene { folder = a.Str("dir", Path.Combine(Path.GetTempPath(), "camshot-" + Environment.ProcessId)) };
			Host.SetPersistentDataPath(s.folder);
			Directory.CreateDirectory(Path.Combine(s.folder, "screenshots"));
			float share = a.Float("share", 0.1f);
			GameObject c1 = Cam("FineCam", new Color(a.Float("r", 0.8f), 0.2f, 0.1f), share);
			s.photo = Panel("FinePhoto", out s.icon, "FineIcon");
			Sprite[] icons = new[] { "none", "speed", "light", "risk" }.Select(n => Sprite.Create(new Texture2D(8, 8) { name = n }, new Rect(0, 0, 8, 8), Vector2.zero)).ToArray();
			foreach (Sprite sp in icons) sp.name = "icon_" + sp.texture.name;
			s.shot = c1.AddComponent<scpCamShot>().Set("guiimImage", s.photo).Set("guiimIcon", s.icon).Set("gaspIcons", icons).Set("gbSavePict", a.Bool("save", true));
			GameObject c2 = Cam("SideCam", new Color(0.1f, 0.3f, a.Float("b", 0.9f)), share / 2f);
			s.photo2 = Panel("SidePhoto", out _, null);
			s.shot2 = c2.AddComponent<scpCamShot2>().Set("guiimImage", s.photo2).Set("gbSavePict", a.Bool("save", true));
			c1.SetActive(true); c2.SetActive(true);
			QualitySettings.antiAliasing = a.Int("aa", 4);
			Host.Step(0.02f);
			return s;
		}

		static string Png(string folder) => string.Join("; ", Directory.GetFiles(Path.Combine(folder, "screenshots"), "*.png").OrderBy(f => f).Select(f =>
		{
			byte[] b = File.ReadAllBytes(f);
			int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
			return Path.GetFileName(f) + " (" + b.Length + " bytes, PNG " + w + "x" + h + ")";
		}));

		static string Shown(Image img) => img.transform.parent.gameObject.activeSelf ? "shown " + img.sprite.rect.width + "x" + img.sprite.rect.height + ", pixel " + img.sprite.texture.GetPixel(0, 0) : "hidden";

		[Job("camshot")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			Console.WriteLine("screenshots folder " + Path.Combine(Application.dataPath, "screenshots") + "; cameras on: " + s.shot.GetComponent<Camera>().enabled + "," + s.shot2.GetComponent<Camera>().enabled + "; photo " + Shown(s.photo));
			Console.WriteLine("mistake: vCamPhoto(eNone) -> ignored");
			s.shot.vCamPhoto(kVars.E_Multas.eNone);
			Host.Frames(3, 0.02f);
			Console.WriteLine("  camera on " + s.shot.GetComponent<Camera>().enabled + ", photo " + Shown(s.photo) + ", files: " + Png(s.folder));

			kVars.E_Multas fine = Enum.TryParse(a.Str("fine", "eTL"), out kVars.E_Multas f) ? f : kVars.E_Multas.eTL;
			s.shot.vCamPhoto(fine);
			Console.WriteLine("vCamPhoto(" + fine + "): icon " + s.icon.sprite?.name + ", camera on " + s.shot.GetComponent<Camera>().enabled);
			Host.Frames(2, 0.02f);
			Console.WriteLine("  after 2 frames: camera on " + s.shot.GetComponent<Camera>().enabled + ", photo " + Shown(s.photo) + ", antialiasing back to " + QualitySettings.antiAliasing);
			s.shot2.vCamPhoto();
			Host.Frames(5, 0.02f);
			Console.WriteLine("scpCamShot2 after 0.1 s: photo " + Shown(s.photo2));
			Host.Frames(10, 0.02f);
			Console.WriteLine("scpCamShot2 after 0.3 s: photo " + Shown(s.photo2) + ", camera on " + s.shot2.GetComponent<Camera>().enabled);
			Console.WriteLine("files written: " + Png(s.folder));
		}
	}
}
