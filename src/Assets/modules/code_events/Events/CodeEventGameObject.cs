using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>
  /// A <see cref="CodeEvent"/> that is told which object the event is about.
  /// </summary>
  public abstract class CodeEventGameObject : MonoBehaviour {
    public static readonly CodeEventGameObject[] empty = new CodeEventGameObject[0];

    public abstract void onEvent(GameObject go);
  }
}
