/*
 * When the event fires, it asks each play screen in PlayScreen.instance to reset the chase over
 * the given duration; with no instance, nothing happens.
 */
using Assets.modules.code_events.Events;
using Assets.Code.Screens.PlayScreen;
using UnityEngine;
using Assets.Code.Screens.PlayScreen.Init;

namespace Assets.MiniScripts.CodeEvents {
  [AddComponentMenu("")]
  public class CameraResetChaseEvent : CodeEvent {
    [SerializeField] private float duration;

    public override void onEvent() {
      foreach (var screen in PlayScreen.instance) {
        screen.resetChase(duration);
      }
    }
  }
}
