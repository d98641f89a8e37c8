// Stand-in for the Unity engine (UnityEngine): input read from a state the host sets; nothing is pressed until it does.
using System.Collections.Generic;

namespace UnityEngine {
  public enum KeyCode {
    None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
    UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
  }

  public static class Input {
    static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>(), releasedAt = new Dictionary<KeyCode, int>();
    // Stand-in only: axis values, the mouse and touches as the host sets them.
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static Vector3 mousePosition { get; set; }
    public static int touchCount { get; set; }

    // Stand-in only: a key pressed or released now shows as down or up in the next frame.
    public static void setKey(KeyCode key, bool held) {
      if (held) pressedAt[key] = Time.frameCount + 1;
      else if (pressedAt.Remove(key)) releasedAt[key] = Time.frameCount + 1;
    }
    public static void reset() {
      pressedAt.Clear();
      releasedAt.Clear();
      axes.Clear();
      mousePosition = Vector3.zero;
      touchCount = 0;
    }

    public static bool GetKey(KeyCode key) => pressedAt.ContainsKey(key);
    public static bool GetKeyDown(KeyCode key) => pressedAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetKeyUp(KeyCode key) => releasedAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
    public static float GetAxisRaw(string name) => GetAxis(name);
  }
}
