// Stand-in for the Unity engine (UnityEngine): host-only calls for the GUI (what OnGUI drew, queued clicks); not Unity API.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // What OnGUI drew this frame, in order: "Label:text", "Button:text", "Toggle:text", "Box:text", "Window:title".
        public static IReadOnlyList<string> GuiDrawn => GUI.drawn;

        // The next GUI button drawn with this text returns true once; a toggle with this label flips once.
        public static void QueueGuiClick(string text) => GUI.clicks.Add(text ?? "");

        // Text last copied by TextEditor.Copy (null if none).
        public static string GuiClipboard => TextEditor.clipboard;

        // Called by the frame loop before running OnGUI.
        internal static void BeginGuiFrame() => GUI.BeginFrame();

        // Clears all GUI and UI static state between runs.
        internal static void ResetGui()
        {
            GUI.Reset();
            EventSystem.current = null;
        }
    }
}
