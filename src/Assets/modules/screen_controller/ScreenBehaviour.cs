using UnityEngine;

namespace Assets.modules.screen_controller {
  /// <summary>
  /// The scene component behind a screen; its nested Init drives it.
  /// </summary>
  public abstract class ScreenBehaviour : MonoBehaviour {}
}
