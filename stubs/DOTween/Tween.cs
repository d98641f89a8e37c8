// Stand-in for DOTween (DG.Tweening): tweens advanced on the engine's frame loop by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public delegate void TweenCallback();

  public class Tweener {
    readonly UnityEngine.Object target;
    readonly Action<Vector3> setter;
    readonly float duration;
    float elapsed;
    internal Vector3 start, end;
    internal bool paused, killed;
    internal TweenCallback onComplete;

    internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration) {
      this.target = target; this.setter = setter; start = getter(); this.end = end; this.duration = duration;
      DOTweenRunner.add(this);
    }

    internal void apply(float eased) => setter(start + (end - start) * eased);

    // False once the tween is over; eases out (quadratic), DOTween's default.
    internal bool update(float dt) {
      if (killed || !target) return false;
      if (paused) return true;
      elapsed += dt;
      var done = elapsed >= duration;
      var p = done ? 1 : elapsed / duration;
      apply(p * (2 - p));
      if (!done) return true;
      killed = true;
      onComplete?.Invoke();
      return false;
    }
  }

  class DOTweenRunner : MonoBehaviour {
    static DOTweenRunner instance;
    readonly List<Tweener> tweens = new List<Tweener>();

    internal static void add(Tweener t) {
      // Unlike DOTween, whose runner object survives scene loads, this runner is not kept across
      // them, so its tweens end with the scene.
      if (!instance) instance = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
      instance.tweens.Add(t);
    }

    void Update() {
      foreach (var t in tweens.ToArray()) if (!t.update(Time.deltaTime)) tweens.Remove(t);
    }
  }
}
