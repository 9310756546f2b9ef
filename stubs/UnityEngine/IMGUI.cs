// Stand-in for Unity's immediate-mode GUI (engine stand-in, not Unity's code): GUI.Box and
// GUILayout areas are recorded as lines in GUI.Drawn instead of being drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public string name = "";

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
    }

    public static class GUI
    {
        /// <summary>What IMGUI drew during the last completed frame, one line per call, e.g.
        /// `Box 100,200 30x30 color=RGBA(0.000, 1.000, 0.000, 1.000)` or `Area 10,10 50x-20`.</summary>
        public static List<string> Drawn = new List<string>();

        static readonly GUISkin defaultSkin = new GUISkin { name = "DefaultSkin" };
        static GUISkin skinField;

        public static Color color = Color.white;
        public static GUISkin skin { get => skinField ?? defaultSkin; set => skinField = value; }

        public static void Box(Rect position, string text) => Box(position, text, skin.box);

        /// <summary>Records the box with GUI.color; a text and the colour of the style's background
        /// texture are added when there are any.</summary>
        public static void Box(Rect position, string text, GUIStyle style)
        {
            string line = "Box " + Where(position) + " color=" + color;
            if (!string.IsNullOrEmpty(text)) line += " text=" + text;
            var bg = style?.normal?.background;
            if (!(bg is null)) line += " background=" + bg.GetPixel(0, 0);
            Drawn.Add(line);
        }

        internal static string Where(Rect r) => Fmt.N(r.x) + "," + Fmt.N(r.y) + " " + Fmt.N(r.width) + "x" + Fmt.N(r.height);

        /// <summary>Each script's OnGUI starts with Unity's default colour and skin.</summary>
        internal static void BeginCall()
        {
            color = Color.white;
            skinField = null;
        }

        internal static void Reset()
        {
            Drawn.Clear();
            BeginCall();
        }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) => GUI.Drawn.Add("Area " + GUI.Where(screenRect));
        public static void BeginArea(Rect screenRect, GUIStyle style) => BeginArea(screenRect);
        public static void EndArea() { }
    }
}
