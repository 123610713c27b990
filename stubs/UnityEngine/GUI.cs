// Stand-in for the Unity engine: the immediate-mode GUI, recording what OnGUI draws each frame (GUI, GUIStyle, GUIContent, GUISkin, Event, Font).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Used = 12
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    public class Event
    {
        public Event()
        {
        }

        public Event(EventType type)
        {
            this.type = type;
        }

        /// <summary>The event being handled: one Repaint a frame in this stand-in.</summary>
        public static Event current { get; set; }

        public EventType type { get; set; }

        public Vector2 mousePosition { get; set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public class Font : Object
    {
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;

        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            fontSize = other.fontSize;
            font = other.font;
            wordWrap = other.wordWrap;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public string name { get; set; } = "";

        public int fontSize { get; set; }

        public Font font { get; set; }

        public bool wordWrap { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIContent
    {
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }

        public string text { get; set; } = "";

        public Texture image { get; set; }

        public string tooltip { get; set; } = "";
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };

        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };

        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
    }

    /// <summary>
    /// Records each frame's drawing in Drawn (the stand-in's own); ClickNext and TypeNext (also its own) let the
    /// player stand-in click a button or type into a text field in the next frame.
    /// </summary>
    public static class GUI
    {
        private static readonly List<string> sDrawn = new List<string>();
        private static List<string> sPendingClicks = new List<string>();
        private static List<string> sClicks = new List<string>();
        private static Dictionary<int, string> sPendingTyping = new Dictionary<int, string>();
        private static Dictionary<int, string> sTyping = new Dictionary<int, string>();
        private static int sTextFieldIndex;

        public static Color color { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        public static int depth { get; set; }

        public static GUISkin skin { get; set; } = new GUISkin();

        /// <summary>Stand-in's own: what OnGUI drew in the last frame, one line a control.</summary>
        public static List<string> Drawn
        {
            get { return sDrawn; }
        }

        /// <summary>Stand-in's own: the next frame's Button with this text answers true.</summary>
        public static void ClickNext(string text)
        {
            sPendingClicks.Add(text);
        }

        /// <summary>Stand-in's own: the next frame's TextField number index (in drawing order, from 0) answers this text.</summary>
        public static void TypeNext(int index, string text)
        {
            sPendingTyping[index] = text;
        }

        internal static void BeginFrame()
        {
            sDrawn.Clear();
            sClicks = sPendingClicks;
            sPendingClicks = new List<string>();
            sTyping = sPendingTyping;
            sPendingTyping = new Dictionary<int, string>();
            sTextFieldIndex = 0;
        }

        internal static void EndFrame()
        {
            sClicks.Clear();
            sTyping.Clear();
        }

        private static void Record(string kind, Rect position, string text)
        {
            sDrawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} [{1},{2},{3},{4}] {5}",
                kind, position.x, position.y, position.width, position.height, text));
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The style is ignored, so its font, size, wrapping and colours leave no trace in
            // Drawn, whereas Unity draws the text with them.
            Record("Label", position, text);
        }

        public static void Label(Rect position, GUIContent content)
        {
            Record("Label", position, content.text);
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Label", position, content.text);
        }

        public static void Label(Rect position, Texture image)
        {
            Record("Label", position, "<" + (image != null ? image.name : "") + ">");
        }

        public static void Box(Rect position, string text)
        {
            Record("Box", position, text);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Record("Box", position, text);
        }

        public static void Box(Rect position, GUIContent content)
        {
            Record("Box", position, content.text);
        }

        public static bool Button(Rect position, string text)
        {
            Record("Button", position, text);
            // GUI.enabled is not checked here: a queued click makes this true even while enabled
            // is false, whereas Unity's disabled buttons never report a click. Each queued text
            // answers one Button call, so a second button with the same text in that frame gets
            // false unless the text was queued twice.
            return sClicks.Remove(text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Button(position, text);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return Button(position, content.text);
        }

        public static bool Button(Rect position, Texture image)
        {
            return Button(position, image != null ? image.name : "");
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", position, image != null ? image.name : "");
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            // scaleMode is ignored here, while Unity uses it to fit the texture into the
            // rectangle.
            DrawTexture(position, image);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            DrawTexture(position, image);
        }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            Record("Scrollbar", position, value.ToString(CultureInfo.InvariantCulture));
            // This returns the value it was given, since nothing here can drag the thumb, while
            // Unity returns the position the user dragged to.
            return value;
        }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style)
        {
            return HorizontalScrollbar(position, value, size, leftValue, rightValue);
        }

        public static string TextField(Rect position, string text)
        {
            int index = sTextFieldIndex++;
            if (sTyping.TryGetValue(index, out string typed))
            {
                text = typed;
                sTyping.Remove(index);
            }
            Record("TextField#" + index, position, text);
            return text;
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            string result = TextField(position, text);
            return result.Length > maxLength ? result.Substring(0, maxLength) : result;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return TextField(position, text);
        }
    }
}
