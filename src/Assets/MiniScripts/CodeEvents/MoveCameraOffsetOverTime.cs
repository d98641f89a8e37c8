/*
 * When the event fires, it sets customCameraOffset on each play screen in PlayScreen.instance to
 * the configured offset and duration; CameraOffsetData is the value it assigns.
 */
using Assets.modules.code_events.Events;
using Assets.Code.Screens.PlayScreen;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
  [AddComponentMenu("")]
  class MoveCameraOffsetOverTime : CodeEvent {
    [SerializeField] private Vector3 offset;
    [SerializeField] private float   duration = 1;

    public override void onEvent() {
      foreach (var screen in PlayScreen.instance) {
        screen.customCameraOffset = new CameraOffsetData {
          offset = offset,
          duration = duration
        };
      }
    }
  }

  /// <summary>
  /// A plain pair of an offset and a duration, filled either through this constructor or by field
  /// initializers.
  /// </summary>
  public struct CameraOffsetData {
    public Vector3 offset;
    public float   duration;

    public CameraOffsetData(Vector3 offset, float duration) {
      this.offset   = offset;
      this.duration = duration;
    }
  }
}
