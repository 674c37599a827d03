// Job `joystick`: UIJoystick, UIJoystickAxisSetup, scpUIJoystick, scpUIJoystickAxisSetup, TestObjectForControl, TurretControl, JoysticDataTest; the example is the finger (pointer events).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
	/// <summary>
	/// Sets up a canvas with three on-screen sticks, a tank following the move stick, a turret
	/// under it following the turret stick, and a label reading the move stick's data, then
	/// presses, drags and releases the sticks with built pointer events. Each stick is built on an
	/// inactive object, so its components wake only after the knob and fields are set. Finger turns
	/// a pixel offset from a stick's centre into a screen position, found differently for overlay
	/// and for camera or world canvases. After each input the job runs a set time of frames and
	/// prints knob, data, cross-platform axes, tank and turret.
	/// </summary>
	public static class JoystickJob
	{
		public sealed class Scene { public Camera cam; public Canvas canvas; public UIJoystick move, turretStick; public scpUIJoystick aim; public TestObjectForControl tank; public TurretControl turret; }

		// A joystick on the canvas: its rect (the range) and the knob at its centre, not woken yet.
		static GameObject Stick(string name, Canvas canvas, Vector2 at, float size)
		{
			// The stick is a square RectTransform of the given size, and the knob is its first
			// child, which callers take with GetChild(0).
			GameObject go = Host.Inactive(name, canvas.transform);
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(size, size);
			go.transform.localPosition = at;
			new GameObject("Knob").AddComponent<RectTransform>().SetParent(go.transform, false);
			return go;
		}

		// The demo scene: a canvas with a move stick (fed to the axes), a turret stick and an aim stick (scp pair), a tank with its turret, the data label.
		public static Scene Build(Args a)
		{
			var s = new Scene();
			new GameObject("EventSystem").AddComponent<EventSystem>();
			s.cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			s.cam.transform.position = new Vector3(0f, 0f, -10f);
			s.canvas = new GameObject("Canvas").AddComponent<Canvas>();
			// An unknown mode name falls back to overlay.
			s.canvas.renderMode = Enum.TryParse(a.Str("mode", "ScreenSpaceOverlay"), out RenderMode m) ? m : RenderMode.ScreenSpaceOverlay;
			s.canvas.worldCamera = s.cam;
			bool overlay = s.canvas.renderMode == RenderMode.ScreenSpaceOverlay;
			// Other modes scale the canvas by 0.01, so a local x of 400 sits 4 world units from
			// the canvas centre, seen by the camera 10 units back.
			if (!overlay) s.canvas.transform.localScale = Vector3.one * 0.01f;
			float size = a.Float("size", 200f);

			GameObject move = Stick("MoveJoystick", s.canvas, overlay ? new Vector2(150f, 150f) : new Vector2(-400f, -200f), size);
			s.move = move.AddComponent<UIJoystick>();
			s.move.stick = move.transform.GetChild(0);
			var setup = move.AddComponent<UIJoystickAxisSetup>();
			// Both axis sensitivities take the single sensitivity argument, 1 by default.
			setup.horizontalSensifity = setup.verticalSensifity = a.Float("sensitivity", 1f);
			move.SetActive(true);
			GameObject turret = Stick("TurretJoystick", s.canvas, overlay ? new Vector2(1130f, 150f) : new Vector2(400f, -200f), size);
			s.turretStick = turret.AddComponent<UIJoystick>();
			s.turretStick.stick = turret.transform.GetChild(0);
			turret.SetActive(true);
			GameObject aim = Stick("AimJoystick", s.canvas, overlay ? new Vector2(1130f, 500f) : new Vector2(400f, 200f), size);
			// The scp stick's knob and return flag are private fields set by name; gbStickRet
			// comes from aim-return, false by default.
			s.aim = Inspector.Set(aim.AddComponent<scpUIJoystick>(), "gtStick", aim.transform.GetChild(0));
			Inspector.Set(s.aim, "gbStickRet", a.Bool("aim-return", false));
			var aimSetup = aim.AddComponent<scpUIJoystickAxisSetup>();
			// AimX and AimY are the axis names Report reads from CrossPlatformInputManager.
			aimSetup.gszlAxisNameHzt = "AimX";
			aimSetup.gszlAxisNameVrt = "AimY";
			aim.SetActive(true);

			s.tank = new GameObject("Tank").AddComponent<TestObjectForControl>();
			// The tank reads the move stick, at speed 5 by default.
			s.tank.Joystick = s.move;
			s.tank.speed = a.Float("speed", 5f);
			s.turret = new GameObject("Turret").AddComponent<TurretControl>();
			// The turret is parented to the tank, so its printed world facing includes the tank's
			// own turn.
			s.turret.transform.SetParent(s.tank.transform, false);
			s.turret.joystick = s.turretStick;
			new GameObject("DataLabel").AddComponent<JoysticDataTest>().joystick = s.move;
			// One step after building lets the new components run a first frame before any input.
			Host.Step(1f / 60f);
			return s;
		}

		// The finger at an offset (pixels) from the stick's centre on screen.
		public static PointerEventData Finger(Scene s, Component stick, Vector2 offset)
		{
			// An overlay canvas already gives screen positions; for the others the stick's world
			// position is projected through the camera.
			Vector3 centre = s.canvas.renderMode == RenderMode.ScreenSpaceOverlay ? stick.transform.position : s.cam.WorldToScreenPoint(stick.transform.position);
			// The event carries only a position, on the EventSystem created in Build.
			return new PointerEventData(EventSystem.current) { position = (Vector2)centre + offset };
		}

		/// <summary>
		/// Parses "x,y"; a single number throws when reading f[1].
		/// </summary>
		static Vector2 V(string text) { float[] f = text.Split(',').Select(float.Parse).ToArray(); return new Vector2(f[0], f[1]); }

		[Job("joystick")]
		static void Run(Args a)
		{
			Scene s = Build(a);
			float seconds = a.Float("seconds", 0.5f);
			void Report(string what)
			{
				// seconds times 60 frames pass first: 30 for the default 0.5 s.
				Host.Frames(Mathf.RoundToInt(seconds * 60f));
				Console.WriteLine(what + ":");
				// The label is the last text drawn through GUI, or null when nothing has been
				// drawn.
				Console.WriteLine($"  move knob {s.move.stick.localPosition} data {s.move.joystickData}, axes Horizontal {CrossPlatformInputManager.GetAxis("Horizontal"):F2} Vertical {CrossPlatformInputManager.GetAxis("Vertical"):F2}, label {Host.GuiDrawn.LastOrDefault()}");
				Console.WriteLine($"  tank at {s.tank.transform.position} facing {s.tank.transform.eulerAngles.y:F0} deg; turret stick {s.turretStick.joystickData}, turret facing {s.turret.transform.eulerAngles.y:F1} deg");
				Console.WriteLine($"  aim data {s.aim.pvJoystickData}, axes AimX {CrossPlatformInputManager.GetAxis("AimX"):F2} AimY {CrossPlatformInputManager.GetAxis("AimY"):F2}");
			}
			Console.WriteLine("canvas " + s.canvas.renderMode + ", " + seconds + " s per step");
			// Defaults: move pressed at 10,10 from centre, then dragged to 60,40; turret pressed
			// 80 px below; aim pressed up-left at -50,50. Only the move stick is dragged.
			s.move.OnPointerDown(Finger(s, s.move, V(a.Str("down", "10,10"))));
			s.move.OnDrag(Finger(s, s.move, V(a.Str("move", "60,40"))));
			s.turretStick.OnPointerDown(Finger(s, s.turretStick, V(a.Str("turret", "0,-80"))));
			s.aim.OnPointerDown(Finger(s, s.aim, V(a.Str("aim", "-50,50"))));
			Report("sticks pressed and dragged");
			// 400 px right is well past the 100 px half-width of the default 200 px stick.
			s.move.OnDrag(Finger(s, s.move, V(a.Str("far", "400,0"))));
			Report("mistake: move finger dragged out of range, knob kept at the rim");
			// Releases are sent at each stick's centre.
			s.move.OnPointerUp(Finger(s, s.move, Vector2.zero));
			s.turretStick.OnPointerUp(Finger(s, s.turretStick, Vector2.zero));
			s.aim.OnPointerUp(Finger(s, s.aim, Vector2.zero));
			Report("all released (aim stick returns: " + a.Bool("aim-return", false) + ")");
			Console.WriteLine("mistake: UIJoystickAxisSetup with no joystick on its object:");
			// An axis setup with no UIJoystick on its object, stepped once so it wakes.
			new GameObject("LooseAxes").AddComponent<UIJoystickAxisSetup>();
			Host.Step(1f / 60f);
		}
	}
}
