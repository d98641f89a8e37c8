using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Transformers {
  /// <summary>
  /// On a car that transforms: each toggle swaps the vehicle's objects for the transformed ones or back.
  /// </summary>
  public class TransformingModule : MonoBehaviour {
    [SerializeField, NotNull] GameObject[] vehicleObjects, transformedObjects;

    readonly IRxRef<bool> _transformed = RxRef.a(false);
    public IRxVal<bool> transformed => _transformed;

    public void toggle() {
      var t = _transformed.value = !_transformed.value;
      foreach (var go in vehicleObjects) go.SetActive(!t);
      foreach (var go in transformedObjects) go.SetActive(t);
    }
  }
}
