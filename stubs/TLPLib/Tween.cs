// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Tween.fun_tween): tweens, timelines and managers that run on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace com.tinylabproductions.TLPLib.Tween.fun_tween {
  using com.tinylabproductions.TLPLib.Reactive;
  public delegate float Ease(float t);
  public delegate A TweenLerp<A>(A from, A to, float t);
  public delegate void TweenMutator<in A, in T>(A value, T target, bool relative);

  public static class Eases {
    public static readonly Ease linear = t => t;
    public static readonly Ease quadOut = t => t * (2 - t);
    public static readonly Ease quadInOut = t => t < .5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
    public static readonly Ease sineIn = t => 1 - Mathf.Cos(t * Mathf.PI / 2);
    public static readonly Ease circularIn = t => 1 - Mathf.Sqrt(1 - t * t);
  }

  public static class TweenOps {
    public static readonly TweenLerp<float> float_ = (a, b, t) => a + (b - a) * t;
    public static readonly TweenLerp<Vector3> vector3 = (a, b, t) => a + (b - a) * t;
  }

  // Something whose state is set for a time within its duration.
  public interface TweenTimelineElement {
    float duration { get; }
    void setRelativeTimePassed(float t, bool playingForwards);
  }

  public class Tweener<A, T> : TweenTimelineElement {
    readonly A start, end;
    readonly Ease ease;
    readonly T target;
    readonly TweenLerp<A> lerp;
    readonly TweenMutator<A, T> mutator;
    public float duration { get; }
    public Tweener(A start, A end, Ease ease, float duration, T target, TweenLerp<A> lerp, TweenMutator<A, T> mutator) {
      this.start = start; this.end = end; this.ease = ease; this.duration = duration;
      this.target = target; this.lerp = lerp; this.mutator = mutator;
    }
    public void setRelativeTimePassed(float t, bool playingForwards) {
      if (target is UnityEngine.Object o && !o) return;
      mutator(lerp(start, end, ease(duration <= 0 ? 1 : Mathf.Clamp01(t / duration))), target, false);
    }
  }

  public static class Tweener {
    public static Tweener<Vector3, Transform> tweenPosition(Transform t, Vector3 end, Ease ease, float duration) =>
      tweenPosition(t, t.position, end, ease, duration);
    public static Tweener<Vector3, Transform> tweenPosition(Transform t, Vector3 start, Vector3 end, Ease ease, float duration) =>
      new Tweener<Vector3, Transform>(start, end, ease, duration, t, TweenOps.vector3, (v, tr, _) => tr.position = v);
    public static Tweener<Vector3, Transform> tweenScale(Transform t, Vector3 start, Vector3 end, Ease ease, float duration) =>
      new Tweener<Vector3, Transform>(start, end, ease, duration, t, TweenOps.vector3, (v, tr, _) => tr.localScale = v);
    public static Tweener<float, Graphic> tweenColorAlpha(Graphic g, float start, float end, Ease ease, float duration) =>
      new Tweener<float, Graphic>(start, end, ease, duration, g, TweenOps.float_, (a, gr, _) => {
        var c = gr.color;
        gr.color = new Color(c.r, c.g, c.b, a);
      });
  }

  // Elements placed at start times; setting a time updates the elements whose span the time moved across.
  public class TweenTimeline : TweenTimelineElement {
    readonly (float at, TweenTimelineElement element)[] elements;
    float lastTime;
    bool applied;
    public float duration { get; }
    TweenTimeline((float, TweenTimelineElement)[] elements) {
      this.elements = elements.OrderBy(e => e.Item1).ToArray();
      duration = this.elements.Select(e => e.at + e.element.duration).DefaultIfEmpty(0).Max();
    }

    public void setRelativeTimePassed(float t, bool playingForwards) {
      t = Mathf.Clamp(t, 0, duration);
      var lo = Math.Min(lastTime, t);
      var hi = Math.Max(lastTime, t);
      foreach (var (at, element) in playingForwards ? elements : elements.Reverse())
        if (!applied || hi >= at && lo <= at + element.duration)
          element.setRelativeTimePassed(Mathf.Clamp(t - at, 0, element.duration), playingForwards);
      lastTime = t;
      applied = true;
    }

    public static Builder parallel(params TweenTimelineElement[] elements) => parallelEnumerable(elements);
    public static Builder parallelEnumerable(IEnumerable<TweenTimelineElement> elements) {
      var b = new Builder();
      foreach (var e in elements) b.insert(0, e);
      return b;
    }

    public class Builder {
      readonly List<(float, TweenTimelineElement)> elements = new List<(float, TweenTimelineElement)>();
      public Builder insert(float at, TweenTimelineElement e) { elements.Add((at, e)); return this; }
      public TweenTimeline build() => new TweenTimeline(elements.ToArray());
    }
  }

  // Plays a timeline forwards or backwards, time scaled, advancing every frame.
  public class TweenManager {
    readonly TweenTimeline timeline;
    public float timescale = 1;
    public float time { get; private set; }
    public bool forwards { get; private set; } = true;
    public bool isPlaying { get; private set; }
    readonly Subject<Unit> _onEnd = new Subject<Unit>();
    public IObservable<Unit> onEnd => _onEnd;
    public TweenManager(TweenTimeline timeline) { this.timeline = timeline; }

    public TweenManager play(bool forwards = true) {
      this.forwards = forwards;
      setTime(forwards ? 0 : timeline.duration);
      isPlaying = true;
      TweenManagerRunner.add(this);
      return this;
    }
    public void stop() {
      isPlaying = false;
      TweenManagerRunner.remove(this);
    }
    void setTime(float t) {
      time = Mathf.Clamp(t, 0, timeline.duration);
      timeline.setRelativeTimePassed(time, forwards);
    }
    internal void update(float deltaTime) {
      setTime(time + deltaTime * timescale * (forwards ? 1 : -1));
      if (forwards ? time < timeline.duration : time > 0) return;
      stop();
      _onEnd.push(F.unit);
    }
  }

  public class TweenManagerRunner : MonoBehaviour {
    static TweenManagerRunner instance;
    static readonly List<TweenManager> managers = new List<TweenManager>();
    internal static void add(TweenManager m) {
      if (!instance) {
        managers.Clear();
        instance = new GameObject("TweenManager runner").AddComponent<TweenManagerRunner>();
      }
      if (!managers.Contains(m)) managers.Add(m);
    }
    internal static void remove(TweenManager m) => managers.Remove(m);
    void Update() {
      // In this stub every playing manager advances on the scaled Time.deltaTime in Update; the
      // library's tween managers can also be set to run on other update loops or on unscaled time.
      foreach (var m in managers.ToArray()) if (m.isPlaying) m.update(Time.deltaTime);
    }
  }

  public static class TweenTimelineElementExts {
    public static TweenManager managed(this TweenTimelineElement e) =>
      new TweenManager(e as TweenTimeline ?? new TweenTimeline.Builder().insert(0, e).build());
  }
}

namespace com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.eases {
  public enum SimpleSerializedEase : byte { Linear, InOutQuad }

  [Serializable]
  public class SerializedEase {
    [SerializeField] SimpleSerializedEase _simple;
    public SerializedEase(SimpleSerializedEase simple) { _simple = simple; }
    /// <summary>
    /// In this stub any ease other than InOutQuad gives linear, and only these two choices exist;
    /// the library's serialized ease offers many more curves.
    /// </summary>
    public Ease ease => _simple == SimpleSerializedEase.InOutQuad ? Eases.quadInOut : Eases.linear;
  }
}

namespace com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tweeners {
  using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.eases;

  // A timeline element set up in the scene: a component that makes its element for a FunTweenManager.
  public abstract class SerializedTweenTimelineElement : MonoBehaviour {
    [SerializeField] float _startAt;
    public float startAt => _startAt;
    public abstract TweenTimelineElement toTimelineElement();
  }

  public static class SerializedTweenerOps {
    public delegate A Add<A>(A a, A b);
    public static class Add {
      public static readonly Add<float> float_ = (a, b) => a + b;
    }
  }

  // Tweens a value of its target from start to end over its duration.
  public abstract class SerializedTweener<A, T> : SerializedTweenTimelineElement where T : UnityEngine.Object {
    [SerializeField] A _start, _end;
    [SerializeField] float _duration = 1;
    [SerializeField] SerializedEase _ease = new SerializedEase(SimpleSerializedEase.Linear);
    [SerializeField] T _target;
    readonly TweenLerp<A> lerp;
    readonly TweenMutator<A, T> mutator;

    protected SerializedTweener(
      TweenLerp<A> lerp, SerializedTweenerOps.Add<A> add, Fn<T, A> extract, TweenMutator<A, T> mutator, A defaultValue
    ) {
      // The add and extract arguments are not kept in this stub, and the mutator is always called
      // with relative false, so values are only set absolutely; the library's serialized tweeners
      // can also apply them relative to the target's current value.
      this.lerp = lerp; this.mutator = mutator;
      _start = _end = defaultValue;
    }

    public override TweenTimelineElement toTimelineElement() =>
      new Tweener<A, T>(_start, _end, _ease.ease, _duration, _target, lerp, mutator);
  }
}

namespace com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager {
  using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tweeners;

  public class FunTweenManager : MonoBehaviour {
    [SerializeField] SerializedTweenTimelineElement[] _elements = new SerializedTweenTimelineElement[0];
    TweenManager _manager;
    public TweenManager manager => _manager ?? (_manager = build());
    TweenManager build() {
      var b = new TweenTimeline.Builder();
      foreach (var e in _elements) b.insert(e.startAt, e.toTimelineElement());
      return new TweenManager(b.build());
    }
  }
}
