using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>
  /// A component that does one thing when an event it is listed in fires.
  /// </summary>
  public abstract class CodeEvent : MonoBehaviour {
    public static readonly CodeEvent[] empty = new CodeEvent[0];

    public abstract void onEvent();
  }
}
