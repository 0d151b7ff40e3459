// Stand-in for Unity's immediate-mode GUI: rects in GUI coordinates (origin top left, y down). The
// controls drawn in the last frame are kept for the screen dump.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();

        /// <summary>
        /// Reset to true before each behaviour's OnGUI.
        /// </summary>
        public static bool enabled { get; set; } = true;

        public static GUISkin skin { get; } = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            drawn.Add($"gui label \"{text}\" {position}");
        }

        /// <summary>
        /// True in the frame the pointer is released inside it, while enabled.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            drawn.Add($"gui button \"{text}\" {position}{(enabled ? "" : " disabled")}");
            Vector2 p = Engine.Pointer;
            return enabled && Engine.Released && position.Contains(new Vector2(p.x, Screen.height - p.y));
        }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle label { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
        }

        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }
}
