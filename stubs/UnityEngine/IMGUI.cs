// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, styles, TextEditor), written from the scripts' calls; it records what is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    // Text and tooltip of a control.
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent();
        public string text { get; set; }
        public string tooltip { get; set; }
        public GUIContent() : this("", "") { }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
    }

    // How a control's text is laid out.
    public class GUIStyle
    {
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
        }

        // A style name stands for the current skin's style of that name.
        public static implicit operator GUIStyle(string styleName) => GUI.skin.GetStyle(styleName);
    }

    // The named styles of the built-in controls, and the font they use.
    public class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        public Font font { get; set; }

        public GUISkin()
        {
            foreach (string n in new[] { "label", "button", "toggle", "box", "window" }) styles[n] = new GUIStyle { name = n };
        }

        public GUIStyle GetStyle(string styleName)
        {
            if (styleName != null && styles.TryGetValue(styleName, out GUIStyle style)) return style;
            Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return new GUIStyle { name = styleName ?? "" };
        }
    }

    // A layout hint (Width, ExpandWidth, ...), kept as given.
    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    // Controls at fixed rectangles; also the shared GUI state and the frame's record of drawn items.
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static readonly List<string> drawn = new List<string>();   // "Kind:text", in drawing order
        internal static readonly List<string> clicks = new List<string>();  // texts of controls the host clicks
        private static GUISkin s_Skin;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        // Set when a control changed its value this frame.
        public static bool changed { get; set; }
        public static GUISkin skin { get => s_Skin ??= new GUISkin(); set => s_Skin = value; }

        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", text);
        public static void Box(Rect position, GUIContent content) => Draw("Box", content?.text);
        // Dragging follows a held pointer over the window; the host sends no pointer to IMGUI, so windows stay put.
        public static void DragWindow(Rect position) { }

        internal static void Draw(string kind, string text) => drawn.Add(kind + ":" + (text ?? ""));

        // Takes one queued click for this text, if any.
        private static bool TakeClick(string text)
        {
            int i = clicks.IndexOf(text ?? "");
            if (i < 0) return false;
            clicks.RemoveAt(i);
            return true;
        }

        internal static bool DoButton(string text) { Draw("Button", text); return TakeClick(text); }

        internal static bool DoToggle(bool value, string text)
        {
            Draw("Toggle", text);
            if (!TakeClick(text)) return value;
            changed = true;
            return !value;
        }

        // Before each frame's OnGUI: empty record, default colours, nothing changed.
        internal static void BeginFrame()
        {
            drawn.Clear();
            color = backgroundColor = contentColor = Color.white;
            changed = false;
            GUILayout.ClearGroups();
        }

        internal static void Reset()
        {
            BeginFrame();
            clicks.Clear();
            s_Skin = null;
            TextEditor.clipboard = null;
        }
    }

    // Controls placed one after another inside nested groups.
    public static class GUILayout
    {
        private static readonly Stack<string> groups = new Stack<string>();

        public static void Label(string text, params GUILayoutOption[] options) => GUI.Draw("Label", text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Draw("Label", text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.DoButton(content?.text);
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => GUI.DoToggle(value, content?.text);

        // Draws the window's contents by calling func(id); the window keeps its rectangle.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            GUI.Draw("Window", text);
            int depth = groups.Count;
            func(id);
            if (groups.Count > depth) Debug.LogError("GUILayout: window '" + text + "' left " + (groups.Count - depth) + " group(s) open");
            while (groups.Count > depth) groups.Pop();
            return screenRect;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) => groups.Push("Horizontal");
        public static void EndHorizontal() => End("Horizontal");
        // No scrolling input reaches the stand-in, so the position comes back as given.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { groups.Push("ScrollView"); return scrollPosition; }
        public static void EndScrollView() => End("ScrollView");

        public static GUILayoutOption Width(float width) => new GUILayoutOption("Width", width);
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption("ExpandWidth", expand ? 1f : 0f);

        private static void End(string group)
        {
            if (groups.Count == 0 || groups.Peek() != group) { Debug.LogError("GUILayout: End" + group + " without a matching Begin" + group); return; }
            groups.Pop();
        }

        internal static void ClearGroups() => groups.Clear();
    }

    // Text-editing state; Copy puts the selected text on the clipboard (readable by the host).
    public class TextEditor
    {
        internal static string clipboard;
        private int selStart, selEnd;
        public string text { get; set; } = "";

        public void SelectAll() { selStart = 0; selEnd = text?.Length ?? 0; }

        public void Copy()
        {
            int end = Math.Min(selEnd, text?.Length ?? 0);
            if (end > selStart) clipboard = text.Substring(selStart, end - selStart);
        }
    }
}
