// Stand-in for the Unity engine (UnityEngine): input read from a state the host sets; nothing is pressed until it does.
using System.Collections.Generic;

namespace UnityEngine {
  public enum KeyCode { Escape = 27, Mouse0 = 323 }

  public static class Input {
    static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>(), releasedAt = new Dictionary<KeyCode, int>();
    // Stand-in only: the mouse as the host sets it.
    public static Vector3 mousePosition { get; set; }

    // Stand-in only: a key pressed or released now shows as down or up in the next frame.
    public static void setKey(KeyCode key, bool held) {
      if (held) pressedAt[key] = Time.frameCount + 1;
      else if (pressedAt.Remove(key)) releasedAt[key] = Time.frameCount + 1;
    }
    public static void reset() {
      pressedAt.Clear();
      releasedAt.Clear();
      mousePosition = Vector3.zero;
    }

    public static bool GetKeyDown(KeyCode key) => pressedAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetKeyUp(KeyCode key) => releasedAt.TryGetValue(key, out var f) && f == Time.frameCount;
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
  }
}
