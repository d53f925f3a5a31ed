// Stand-in for the Unity engine: the immediate-mode GUI (GUI, Event); OnGUI is called each frame with the frame's key and mouse events, then Repaint; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }

        // The frame's events, in GUI coordinates (y from the top of the screen).
        internal static List<Event> FrameEvents()
        {
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            var events = new List<Event>();
            foreach (var key in Input.KeysDown()) events.Add(new Event { type = EventType.KeyDown, keyCode = key, mousePosition = mouse });
            foreach (var key in Input.KeysUp()) events.Add(new Event { type = EventType.KeyUp, keyCode = key, mousePosition = mouse });
            for (int button = 0; button < 3; button++)
            {
                if (Input.GetMouseButtonDown(button)) events.Add(new Event { type = EventType.MouseDown, button = button, mousePosition = mouse });
                if (Input.GetMouseButtonUp(button)) events.Add(new Event { type = EventType.MouseUp, button = button, mousePosition = mouse });
            }
            events.Add(new Event { type = EventType.Repaint, mousePosition = mouse });
            return events;
        }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }

        // True when the left button comes up over the button, as a click.
        public static bool Button(Rect position, string text)
        {
            var current = Event.current;
            return current != null && current.type == EventType.MouseUp && current.button == 0 && position.Contains(current.mousePosition);
        }
    }
}
