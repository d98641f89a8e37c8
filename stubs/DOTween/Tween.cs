// Stand-in for DOTween (DG.Tweening): tweens advanced on the engine's frame loop by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  public delegate void TweenCallback();
  public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

  public abstract class Tween {
    internal float duration, elapsed;
    internal Ease ease = Ease.OutQuad;
    internal bool paused, killed;
    internal TweenCallback onComplete;

    protected Tween(float duration) { this.duration = duration; DOTweenRunner.add(this); }

    protected abstract bool targetAlive { get; }
    internal abstract void apply(float eased);

    static float eval(Ease e, float p) => e switch {
      Ease.InQuad => p * p,
      Ease.OutQuad => p * (2 - p),
      Ease.InOutQuad => p < .5f ? 2 * p * p : -1 + (4 - 2 * p) * p,
      _ => p
    };

    // False once the tween is over.
    internal bool update(float dt) {
      if (killed || !targetAlive) return false;
      if (paused) return true;
      elapsed += dt;
      var done = elapsed >= duration;
      apply(eval(ease, done ? 1 : elapsed / duration));
      if (!done) return true;
      killed = true;
      onComplete?.Invoke();
      return false;
    }

    internal void kill() => killed = true;
  }

  public class Tweener : Tween {
    readonly UnityEngine.Object target;
    readonly Action<Vector3> setter;
    internal Vector3 start, end;

    internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
      : base(duration) { this.target = target; this.setter = setter; start = getter(); this.end = end; }

    protected override bool targetAlive => target;
    internal override void apply(float eased) => setter(start + (end - start) * eased);
  }

  class DOTweenRunner : MonoBehaviour {
    static DOTweenRunner instance;
    readonly List<Tween> tweens = new List<Tween>();

    internal static void add(Tween t) {
      if (!instance) instance = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
      instance.tweens.Add(t);
    }

    void Update() {
      foreach (var t in tweens.ToArray()) if (!t.update(Time.deltaTime)) tweens.Remove(t);
    }
  }
}
