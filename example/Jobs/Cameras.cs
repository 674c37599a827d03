// Job `cameras`: scpCameraController (with scpCamLookPointer) and scpPointer, scpSplitScreen, scpCamRotateAround on the platoon's
// route; scpMiniMap and scpSmoothLookAt on the spawner's lane. Screen points come from the stand-in camera's projection.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class CamerasJob
	{
		public sealed class Scene
		{
			public PlatoonJob.Scene Platoon;
			public Camera Main, Top;
			public scpCameraController Chase;
			public scpPointer Pointer;
			public scpSplitScreen Split;
			public Button SplitButton;
		}

		static Camera NewCamera(string name, string tag = "Untagged")
		{
			GameObject go = Host.Inactive(name);
			go.tag = tag;
			return go.AddComponent<Camera>();
		}

		// The split screen: its primary camera, the mask and separator stripe as children, player 1 the leader; the HUD's switch turns it on.
		public static scpSplitScreen SplitScreen(Args a, Camera primary)
		{
			GameObject go = Host.Inactive("SplitScreen");
			var split = go.AddComponent<scpSplitScreen>();
			split.pscPrimaryCamera = primary;
			split.pv3CameraRotationDesired = new Vector3(60f, 0f, 0f);
			split.pfTriggerDistance = a.Float("trigger", 20f);
			split.gbShowSeparator = true;
			GameObject mask = Rig.Child(go.transform, "Mask", Vector3.zero);
			mask.layer = 8;
			mask.AddComponent<MeshRenderer>();
			Rig.Child(mask.transform, "Separator", Vector3.zero).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Color"));
			go.SetActive(true);
			return split;
		}

		public static Scene Build(Args a)
		{
			var s = new Scene();
			kVars.peCamPos = kVars.E_CamPos.eTop;
			kVars.peGameState = kVars.E_GameState.eRaceOn;
			s.Top = NewCamera("TopCamera");
			s.Top.gameObject.SetActive(true);
			s.Split = SplitScreen(a, s.Top);
			s.SplitButton = new GameObject("SplitButton").AddComponent<Button>();
			s.SplitButton.onClick.AddListener(() => s.Split.enabled = true);
			s.Platoon = PlatoonJob.Build(new Args(new[] { "elasticity=" + a.Float("elasticity", 0.1f), "cars=" + a.Int("cars", 4) }), E_MotionType.eDamped, s.Split);
			Transform lead = s.Platoon.Leader.transform;
			s.Split.ptPlayer1 = lead;

			GameObject ptr = Host.Inactive("Pointer");
			s.Pointer = ptr.AddComponent<scpPointer>();
			Inspector.Set(s.Pointer, "gscCarJ", s.Platoon.Leader);
			Inspector.Set(s.Pointer, "gfPkOffset", a.Float("ahead", 4f));
			ptr.SetActive(true);

			s.Main = NewCamera("MainCamera", "MainCamera");
			s.Chase = s.Main.gameObject.AddComponent<scpCameraController>();
			Inspector.Set(s.Chase, "gtTarget", lead);
			Inspector.Set(s.Chase, "gtPointer", ptr.transform);
			Inspector.Set(s.Chase, "gtDriverPos", lead.Find("Driver"));
			Inspector.Set(s.Chase, "gav3Offset", new[] { Vector3.zero, new Vector3(0f, 6f, -12f), new Vector3(0f, 2f, -6f) });
			Inspector.Set(s.Chase, "gv3PosFOV", new Vector3(a.Float("driver-fov", 75f), 0f, 0f));
			s.Main.gameObject.AddComponent<scpCamLookPointer>();
			var orbit = s.Main.gameObject.AddComponent<scpCamRotateAround>();
			Inspector.Set(orbit, "gbDisableAllCams", true);
			Inspector.Set(orbit, "gbDisableAllScripts", true);
			s.Main.gameObject.SetActive(true);
			Host.Step(PlatoonJob.Dt);
			return s;
		}

		static string Screen(Camera c, Transform t)
		{
			Vector3 p = c.WorldToScreenPoint(t.position);
			return t.name + " on screen (" + p.x.ToString("0") + "," + p.y.ToString("0") + ") depth " + p.z.ToString("0.0");
		}

		static void PrintSplit(Scene s, string when)
		{
			Camera second = s.Split.GetComponentsInChildren<Camera>(true).FirstOrDefault();
			Transform mask = s.Split.transform.Find("Mask");
			Console.WriteLine("  " + when + " (t=" + Time.time.ToString("0.0") + " s): players " + s.Split.ptPlayer1.name + "/" + (s.Split.ptPlayer2 == null ? "-" : s.Split.ptPlayer2.name)
				+ " " + (s.Split.ptPlayer2 == null ? "" : Vector3.Distance(s.Split.ptPlayer1.position, s.Split.ptPlayer2.position).ToString("0.0") + " m apart")
				+ ", split " + s.Split.pbIsSplitscreenOn + ", primary at " + Rig.V(s.Top.transform.position) + " " + Screen(s.Top, s.Split.ptPlayer1)
				+ (s.Split.pbIsSplitscreenOn ? ", secondary at " + Rig.V(second.transform.position) + " " + Screen(second, s.Split.ptPlayer2) + ", mask turned " + mask.eulerAngles.z.ToString("0") + " deg" : ""));
		}

		[Job("cameras")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			float kmh = a.Float("kmh", 60f);
			Console.WriteLine("split screen initialized " + s.Split.pbIsInitialized + ", running " + s.Split.enabled + "; the HUD's split-screen switch is clicked");
			s.SplitButton.onClick.Invoke();
			Host.Step(PlatoonJob.Dt);
			PrintSplit(s, "spawned");
			for (int i = 0; i < 3; i++)
			{
				PlatoonJob.Drive(s.Platoon, kmh, a.Float("drive", 5f));
				PrintSplit(s, "driving at " + kmh + " km/h");
			}
			PlatoonJob.Drive(s.Platoon, 0f, a.Float("stop", 16f));
			PrintSplit(s, "leader stopped, platoon closed up");

			PlatoonJob.Drive(s.Platoon, kmh, 1f);
			for (int i = 0; i < 4; i++)
			{
				Console.WriteLine("  camera " + kVars.peCamPos + ": at " + Rig.V(s.Main.transform.position) + " fov " + s.Main.fieldOfView + ", pointer pk " + Inspector.Get<float>(s.Pointer, "pfPkTot").ToString("0.00")
					+ " (leader " + s.Platoon.Leader.pscSFFr.pfPkmTot.ToString("0.00") + ") at " + Rig.V(s.Pointer.transform.position) + ", " + Screen(s.Main, s.Platoon.Leader.transform) + ", " + Screen(s.Main, s.Pointer.transform));
				s.Chase.vNextMode();
				PlatoonJob.Drive(s.Platoon, kmh, 1f);
			}

			Singleton<scpCamRotateAround>.Instance.vRotateAround(s.Platoon.Leader.transform);
			Console.WriteLine("crash: main camera orbits from " + Rig.V(s.Main.transform.position) + ", cameras on: " + string.Join(",", Camera.allCameras.Select(c => c.name))
				+ ", scripts on it still enabled: " + string.Join(",", s.Main.GetComponents<MonoBehaviour>().Where(m => m.enabled).Select(m => m.GetType().Name)));
			Host.Frames(Mathf.RoundToInt(a.Float("orbit", 2f) / PlatoonJob.Dt), PlatoonJob.Dt);
			Console.WriteLine("  after " + a.Float("orbit", 2f) + " s: at " + Rig.V(s.Main.transform.position) + ", " + Screen(s.Main, s.Platoon.Leader.transform));

			Host.Reset();
			Console.WriteLine("minimap and second camera on the spawner's lane:");
			SpawnerJob.Scene sp = SpawnerJob.Build(new Args(new[] { "lanes=1", "cars=" + a.Int("cars", 4) }));
			SpawnerJob.Drive(sp, 3f, 0.5f);
			sp.Map.vSwapActive();
			Host.Frames(3, PlatoonJob.Dt);
			Transform player = Inspector.Get<Transform>(sp.Map, "gtPlayer");
			Console.WriteLine("  map on " + Inspector.Get<bool>(sp.Map, "gbActive") + " at " + Rig.V(sp.Map.transform.position) + " turned " + Rig.V(sp.Map.transform.eulerAngles) + " over " + player.name + " at " + Rig.V(player.position));
			foreach (SpriteRenderer icon in sp.Map.GetComponentsInChildren<SpriteRenderer>())
				Console.WriteLine("    icon at " + Rig.V(icon.transform.position) + " size " + icon.transform.localScale.x + " colour " + icon.color);
			Transform followed = Inspector.Get<Transform>(sp.Cam2, "gtTarget");
			Console.WriteLine("  2nd camera on " + sp.Cam2.GetComponent<Camera>().enabled + " at " + Rig.V(sp.Cam2.transform.position) + " following " + followed.name + " at " + Rig.V(followed.position) + ", " + Screen(sp.Cam2.GetComponent<Camera>(), followed));

			Host.Reset();
			Console.WriteLine("mistakes:");
			var lone = new GameObject("LoneCam", typeof(Camera)).AddComponent<scpSmoothLookAt>();
			Host.Step(PlatoonJob.Dt);
			Console.WriteLine("  second camera with nothing to follow: camera on " + lone.GetComponent<Camera>().enabled);
			Console.WriteLine("  split screen with no primary camera: initialized " + SplitScreen(a, null).pbIsInitialized);
		}
	}
}
