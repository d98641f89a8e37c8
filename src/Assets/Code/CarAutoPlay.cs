using Assets.Code.WorldBinding;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A rival car of the level: drives forward on its own from the start and stops at the finish.
  /// </summary>
  public class CarAutoPlay : MonoBehaviour, IMB_Start {
    [SerializeField, NotNull] BaseCar car;

    readonly IRxRef<bool> _finished = RxRef.a(false);
    public IRxVal<bool> finished => _finished;

    public void Start() {
      car.init(false, F.none<PlayerHp>(), F.none<BaseCar.CarInitData>());
      car.setInput(BaseCar.DriveMode.AccelerateForward, 0);
      car.carTrigger.subscribe(gameObject, other => {
        if (!other.CompareTag(Tags.finish) || _finished.value) return;
        _finished.value = true;
        car.setInput(BaseCar.DriveMode.Nothing, 0);
      });
    }
  }
}
