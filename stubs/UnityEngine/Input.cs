// Stand-in for the Unity engine (UnityEngine.Input, KeyCode): not the engine; enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    // Set by the example through the stub-only setters; edge flags last one frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], downPending = new bool[3], upPending = new bool[3], down = new bool[3], up = new bool[3];

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        /// <summary>Stub-only.</summary>
        public static void SetMousePosition(Vector3 p) { mousePosition = p; }

        /// <summary>Stub-only: GetMouseButtonDown/Up are true during the next frame only.</summary>
        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] == isDown) return;
            held[button] = isDown;
            if (isDown) downPending[button] = true; else upPending[button] = true;
        }

        /// <summary>Stub-only: GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { keysPending.Add(key); }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(keysPending);
            keysPending.Clear();
            for (int i = 0; i < 3; i++)
            {
                down[i] |= downPending[i]; up[i] |= upPending[i];
                downPending[i] = upPending[i] = false;
            }
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            for (int i = 0; i < 3; i++) down[i] = up[i] = false;
        }

        internal static void Reset()
        {
            EndFrame();
            keysPending.Clear();
            for (int i = 0; i < 3; i++) held[i] = downPending[i] = upPending[i] = false;
            mousePosition = new Vector3(0, 0, 0);
        }
    }
}
