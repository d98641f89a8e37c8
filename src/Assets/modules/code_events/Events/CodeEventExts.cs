/*
 * Calls onEvent on every entry of a code-event array, passing the object to the GameObject
 * variant, and tells an array with entries from an empty one.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public static class CodeEventExts {
    /// <summary>
    /// Invokes the events in array order.
    /// </summary>
    public static void invoke(this CodeEvent[] events) {
      foreach (var e in events) e.onEvent();
    }

    public static void invoke(this CodeEventGameObject[] events, GameObject go) {
      foreach (var e in events) e.onEvent(go);
    }

    public static bool isSet(this CodeEvent[] events) => events.Length > 0;
  }
}
