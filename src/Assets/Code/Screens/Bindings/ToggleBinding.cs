using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// An on/off switch: shows one of its two states; clicks are reported, not applied.
  /// </summary>
  public class ToggleBinding : MonoBehaviour {
    [SerializeField] GameObject on, off;

    public IObservable<Unit> uiClick => gameObject.uiClick();

    public void setEnabled(bool enabled) {
      on.SetActive(enabled);
      off.SetActive(!enabled);
    }
  }
}
