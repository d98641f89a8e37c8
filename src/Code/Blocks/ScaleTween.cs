/*
 * Coroutine tween of local scale from its value at invoke to the configured scale over duration
 * seconds; stop or disabling cancels it.
 */
using System.Collections;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class ScaleTween : MonoBehaviour, IMB_OnDisable {
    [SerializeField]
    float duration;

    [SerializeField]
    Vector3 scale;

    Coroutine _tracker;
    Vector3 _startValue;

    [UsedImplicitly]
    public void invoke() {
      _startValue = transform.localScale;
      _tracker = StartCoroutine(scaleTween());
    }

    [UsedImplicitly]
    public void stop() {
      if(_tracker != null) StopCoroutine(_tracker);
    }

    public void OnDisable() => stop();

    IEnumerator scaleTween() {
      foreach (var intervalProgress in new CoroutineInterval(duration.seconds()))
      {
        // Same as Lerp(start, scale, p): start at p = 0, target at p = 1.
        transform.localScale = Vector3.Lerp(scale, _startValue, 1f - intervalProgress.value);
        yield return null;
      }
      // Snaps to the exact target after the last frame.
      transform.localScale = scale;
    }
  }
}
