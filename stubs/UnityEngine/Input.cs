// Stand-in for Unity's Input (UnityEngine): holds the touches, mouse, keys and typed text that the host delivers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        private static readonly Queue<List<Touch>> queued = new Queue<List<Touch>>();
        private static Touch[] current = new Touch[0];
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        private static readonly List<KeyCode> keysQueued = new List<KeyCode>();

        public static Touch[] touches { get { return current.ToArray(); } }
        public static int touchCount { get { return current.Length; } }
        public static Vector3 mousePosition { get; private set; }
        /// <summary>The text typed on the keyboard in this frame.</summary>
        public static string inputString { get; private set; } = string.Empty;
        private static readonly Queue<string> typed = new Queue<string>();

        /// <summary>The first finger stands for the left mouse button too.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.Any(t => t.fingerId == 0 && t.phase == TouchPhase.Began); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.Any(t => t.fingerId == 0 && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)); }
        public static bool GetMouseButton(int button) { return button == 0 && current.Any(t => t.fingerId == 0); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        /// <summary>Host: a tap at screen pixels (origin at the bottom left): the finger goes down in the next
        /// frame and up in the frame after.</summary>
        public static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            queued.Enqueue(new List<Touch> { new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 } });
            queued.Enqueue(new List<Touch> { new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended, tapCount = 1 } });
        }

        /// <summary>Host: a drag from one point to another over the given number of frames (at least one).</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            frames = Mathf.Max(1, frames);
            queued.Enqueue(new List<Touch> { new Touch { fingerId = 0, position = from, phase = TouchPhase.Began } });
            Vector2 last = from;
            for (int i = 1; i <= frames; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / (float)frames);
                queued.Enqueue(new List<Touch> { new Touch { fingerId = 0, position = p, deltaPosition = p - last, deltaTime = Engine.FrameStep, phase = TouchPhase.Moved } });
                last = p;
            }
            queued.Enqueue(new List<Touch> { new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended } });
        }

        /// <summary>Host: text typed on the device's keyboard, delivered in the next frame as inputString.</summary>
        public static void Type(string text) { typed.Enqueue(text); }

        internal static void BeginFrame()
        {
            inputString = typed.Count > 0 ? typed.Dequeue() : string.Empty;
            current = queued.Count > 0 ? queued.Dequeue().ToArray() : new Touch[0];
            if (current.Length > 0) mousePosition = new Vector3(current[0].position.x, current[0].position.y, 0f);
            keysUp.Clear(); keysUp.UnionWith(keysHeld); keysHeld.Clear(); keysDown.Clear();
            foreach (KeyCode k in keysQueued) { keysDown.Add(k); keysHeld.Add(k); }
            keysQueued.Clear();
        }

        internal static void EndFrame() { }

        /// <summary>True while delivered touches are still waiting for their frames.</summary>
        public static bool HasQueuedInput { get { return queued.Count > 0 || keysQueued.Count > 0 || typed.Count > 0; } }

        internal static void Reset()
        {
            queued.Clear(); typed.Clear(); inputString = string.Empty; current = new Touch[0]; keysDown.Clear(); keysHeld.Clear(); keysUp.Clear(); keysQueued.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
