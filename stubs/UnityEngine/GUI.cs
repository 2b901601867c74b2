// Stand-in for the Unity engine: immediate-mode GUI and input events, with only the members the
// game's scripts call. Nothing is rendered: it keeps what the last OnGUI pass drew.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown, Repaint, Used
    }

    public class Event
    {
        public static Event current;
        public EventType type;
        public Vector2 mousePosition;

        public Event(EventType type, Vector2 mousePosition)
        {
            this.type = type;
            this.mousePosition = mousePosition;
        }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public class GUISkin
    {
    }

    public class GUIStyle
    {
        public string name;

        public static implicit operator GUIStyle(string name)
        {
            return new GUIStyle { name = name };
        }
    }

    /// <summary>
    /// One control drawn: its kind, text, screen rectangle and colour.
    /// </summary>
    public class DrawnControl
    {
        public string control;
        public string text;
        public Rect rect;
        public Color color;

        public override string ToString()
        {
            return control + " \"" + text + "\" at " + rect;
        }
    }

    public static class GUI
    {
        public static GUISkin skin;
        public static Color color = Color.white;

        /// <summary>
        /// What the last OnGUI pass drew, in order.
        /// </summary>
        public static readonly List<DrawnControl> drawn = new List<DrawnControl>();
        private static readonly Stack<Vector2> groups = new Stack<Vector2>();

        private static Rect Draw(string control, Rect r, string text)
        {
            Vector2 offset = groups.Count > 0 ? groups.Peek() : Vector2.zero;
            Rect screen = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
            drawn.Add(new DrawnControl { control = control, text = text, rect = screen, color = color });
            return screen;
        }

        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            Rect screen = Draw("Group", position, text);
            groups.Push(new Vector2(screen.x, screen.y));
        }

        public static void EndGroup()
        {
            groups.Pop();
        }

        public static void Label(Rect position, string text)
        {
            Draw("Label", position, text);
        }

        /// <summary>
        /// True when the current event is a mouse-down inside the button; the event is then used.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Rect screen = Draw("Button", position, text);
            Event e = Event.current;
            if (e != null && e.type == EventType.MouseDown && screen.Contains(e.mousePosition))
            {
                e.Use();
                return true;
            }
            return false;
        }
    }
}
