/*
 * Scrolls a scroll rect horizontally while the cursor is near the left or right screen edge. Init
 * installs a per-frame tick that Update runs, so turning the game object on or off turns scrolling
 * on or off. It starts disabled, and Dispose disables it and removes the tick.
 */
using System;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>
  /// While enabled (and shown), a controller's cursor near the left or right screen edge scrolls
  /// the scroll rect that way.
  /// </summary>
  public class ControllerScrollingGameObject : MonoBehaviour, IMB_Update {
    [SerializeField] float edge = .1f, speed = 1f;
    Action tick;

    public void Update() => tick?.Invoke();

    public class Init : IDisposable {
      readonly ControllerScrollingGameObject backing;

      public Init(
        ControllerScrollingGameObject backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
        Option<CustomScrollRect> scrollRectOpt
      ) {
        this.backing = backing;
        setEnabled(false);
        backing.tick = () => {
          var x = mouse.value.x / canvasCamera.pixelWidth;
          // x is the cursor's fraction of the camera width. With edge 0.1, x 0.05 scrolls left, x
          // 0.95 scrolls right, and anything between keeps the rect still.
          var direction = x < backing.edge ? -1 : x > 1 - backing.edge ? 1 : 0;
          foreach (var scrollRect in scrollRectOpt)
            scrollRect.horizontalNormalizedPosition += direction * backing.speed * Time.deltaTime;
        };
      }

      public void setEnabled(bool enabled) => backing.gameObject.SetActive(enabled);

      public void Dispose() {
        setEnabled(false);
        backing.tick = null;
      }
    }
  }
}
