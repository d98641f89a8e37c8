/*
 * When the event fires, it asks each play screen held in PlayScreen.instance to chase
 * transformToChase for the given duration and zoom; with no instance, nothing happens.
 */
using Assets.modules.code_events.Events;
using Assets.Code.Screens.PlayScreen;
using UnityEngine;
using JetBrains.Annotations;
using Assets.Code.Screens.PlayScreen.Init;

namespace Assets.MiniScripts.CodeEvents {
  [AddComponentMenu("")]
  public class CameraChaseEvent : CodeEvent {
    [SerializeField] [NotNull] private Transform transformToChase;
    [SerializeField] private float                duration;
    [SerializeField] private float                zoom = -40;

    public override void onEvent() {
      foreach (var screen in PlayScreen.instance) {
        screen.setChase(transformToChase, duration, zoom);
      }
    }
  }
}
