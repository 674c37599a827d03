// Job `console`: scpConsoleGame: logs captured, the IMGUI console window drawn, FPS shown, quality and frame-rate swapped, logs copied as text.
using System;
using System.Linq;
using UnityEngine;
using static Example.MenusKit;

namespace Example
{
	public static class ConsoleJob
	{
		// The debug console with its quality colours, the FPS counter on (`fps`) and the minimum FPS for auto quality (`min-fps`), and the memory map canvas.
		public static scpConsoleGame Build(Args a)
		{
			GameObject go = Host.Inactive("DebugConsole");
			scpConsoleGame c = go.AddComponent<scpConsoleGame>();
			Inspector.Set(c, "pacColorQlt", new[] { Color.red, Color.yellow, Color.yellow, Color.green, Color.green, Color.cyan });
			Inspector.Set(c, "gbFPS", a.Bool("fps", true));
			Inspector.Set(c, "giMinFPS", a.Int("min-fps", 60));
			c.poMapMemoryCanvas = Host.Inactive("MemoryMapCanvas");
			go.SetActive(true);
			Host.Step(1f / 60f);
			return c;
		}

		// One frame with the IMGUI controls the host clicks; returns what OnGUI drew.
		public static string Gui(params string[] clicks)
		{
			foreach (string c in clicks) Host.QueueGuiClick(c);
			Host.Step(1f / 60f);
			return string.Join(" | ", Host.GuiDrawn);
		}

		[Job("console")]
		static void Run(Args a)
		{
			scpConsoleGame c = Build(a);
			Debug.Log(a.Str("msg", "race started"));
			Debug.Log(a.Str("msg", "race started"));
			Debug.LogWarning("fuel low");
			Debug.LogError("car lost");
			Host.Frames(a.Int("frames", 330));
			Console.WriteLine("after " + a.Int("frames", 330) + " frames the FPS box: " + Gui() + " (quality " + QualitySettings.names[QualitySettings.GetQualityLevel()] + ")");
			Host.SetKey(KeyCode.Tab, true);
			Host.SetKey(KeyCode.Backspace, true);
			Console.WriteLine("Tab+Backspace opens the window: " + Gui());
			Host.SetKey(KeyCode.Tab, false);
			Host.SetKey(KeyCode.Backspace, false);
			Gui("Copy");
			Console.WriteLine("Copy puts on the clipboard: " + Host.GuiClipboard.Replace("\n", "\\n"));
			Gui("+Q");
			Console.WriteLine("+Q: quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
			Gui("-Q");
			Console.WriteLine("-Q: quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
			Gui("FPSMin");
			Console.WriteLine("FPSMin on: target frame rate " + Application.targetFrameRate + ", vSync " + QualitySettings.vSyncCount);
			Gui("FPSMin");
			Console.WriteLine("FPSMin off: target frame rate " + Application.targetFrameRate + ", vSync " + QualitySettings.vSyncCount);
			Gui("MMap");
			Console.WriteLine("MMap: memory map shown " + c.poMapMemoryCanvas.activeSelf);
			Console.WriteLine("Clear, then the window: " + Gui("Clear") + " / next frame: " + Gui());
			Console.WriteLine("mistake: a second console ->");
			scpConsoleGame second = new GameObject("DebugConsole2").AddComponent<scpConsoleGame>();
			Host.Step(1f / 60f);
			Console.WriteLine("  second one removed: " + (second == null) + ", consoles " + UnityEngine.Object.FindObjectsOfType<scpConsoleGame>().Length);
		}
	}
}
