// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Concurrent): Future/Promise and ASync, coroutines run on the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Concurrent {
  public interface Promise<in A> {
    void complete(A a);
    bool tryComplete(A a);
  }

  // A value that becomes known once; listeners run when it does (at once if it already is).
  public sealed class Future<A> {
    Option<A> _value;
    List<Act<A>> listeners = new List<Act<A>>();
    Future() {}

    public Option<A> value => _value;
    public bool isCompleted => _value.isSome;

    public static Future<A> successful(A a) => new Future<A> { _value = F.some(a) };
    public static Future<A> async(out Promise<A> promise) {
      var f = new Future<A>();
      promise = new P(f);
      return f;
    }

    sealed class P : Promise<A> {
      readonly Future<A> f;
      public P(Future<A> f) { this.f = f; }
      public void complete(A a) { if (!tryComplete(a)) throw new InvalidOperationException($"Promise already completed with {f._value}"); }
      public bool tryComplete(A a) {
        if (f.isCompleted) return false;
        f._value = F.some(a);
        var ls = f.listeners.ToArray();
        f.listeners.Clear();
        foreach (var l in ls) l(a);
        return true;
      }
    }

    public void onComplete(Act<A> act) { onCompleteCancellable(act); }
    public ISubscription onCompleteCancellable(Act<A> act) {
      if (_value.isSome) { act(_value.get); return Subscription.empty; }
      listeners.Add(act);
      return new Subscription(() => listeners.Remove(act));
    }
    public IRxVal<Option<A>> toRxVal() {
      var rx = new RxRef<Option<A>>(_value);
      onComplete(a => rx.value = F.some(a));
      return rx;
    }
  }

  public static class Future {
    public static Future<A> successful<A>(A a) => Future<A>.successful(a);
    // Completes with all values, in order, once every future has.
    public static Future<A[]> sequence<A>(IEnumerable<Future<A>> futures) {
      var all = futures.ToArray();
      var result = Future<A[]>.async(out var p);
      var values = new A[all.Length];
      var left = all.Length;
      if (left == 0) p.complete(values);
      for (var i = 0; i < all.Length; i++) {
        var idx = i;
        all[i].onComplete(a => {
          values[idx] = a;
          if (--left == 0) p.complete(values);
        });
      }
      return result;
    }
  }

  public class ASyncHelperBehaviour : MonoBehaviour {}

  public static class ASync {
    static ASyncHelperBehaviour _helper;
    static readonly ConditionalWeakTable<Coroutine, MonoBehaviour> owners = new ConditionalWeakTable<Coroutine, MonoBehaviour>();

    // The runner for coroutines that belong to no object; made again after the scene is cleared.
    static MonoBehaviour helper {
      get {
        if (!_helper) _helper = new GameObject("ASync helper").AddComponent<ASyncHelperBehaviour>();
        return _helper;
      }
    }

    public static Future<A> toFuture<A>(Reactive.IObservable<A> o) => o.toFuture();
    internal static Coroutine start(MonoBehaviour behaviour, IEnumerator e) {
      var c = behaviour.StartCoroutine(e);
      if (c != null) owners.AddOrUpdate(c, behaviour);
      return c;
    }
    static MonoBehaviour on(GameObject go) =>
      go.GetComponent<ASyncHelperBehaviour>() ?? go.AddComponent<ASyncHelperBehaviour>();

    internal static void stop(Coroutine c) {
      if (c == null) return;
      (owners.TryGetValue(c, out var b) && b ? b : helper).StopCoroutine(c);
    }

    public static Coroutine NextFrame(Action act) => start(helper, nextFrameEnumerator(act));
    public static Coroutine NextFrame(GameObject go, Action act) => start(on(go), nextFrameEnumerator(act));
    static IEnumerator nextFrameEnumerator(Action act) {
      yield return null;
      act();
    }

    // Calls f now and then once a frame while it answers true.
    public static Coroutine EveryFrame(Fn<bool> f) => start(helper, everyFrameEnumerator(f));
    public static Coroutine EveryFrame(GameObject go, Fn<bool> f) => start(on(go), everyFrameEnumerator(f));
    public static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) => start(behaviour, everyFrameEnumerator(f));
    static IEnumerator everyFrameEnumerator(Fn<bool> f) {
      while (f()) yield return null;
    }
    public static IEnumerator everyFrameEnumerator(Action act) {
      while (true) {
        act();
        yield return null;
      }
    }

    // Calls f every given seconds (the first time after one interval) while it answers true.
    public static Coroutine EveryXSeconds(float seconds, MonoBehaviour behaviour, Fn<bool> f) =>
      start(behaviour, everyXSecondsEnumerator(seconds, f));
    static IEnumerator everyXSecondsEnumerator(float seconds, Fn<bool> f) {
      do yield return new WaitForSeconds(seconds); while (f());
    }

    public static UnityCoroutine WithDelay(float seconds, Action act, MonoBehaviour behaviour = null) =>
      new UnityCoroutine(behaviour ? behaviour : helper, withDelayEnumerator(seconds, act));
    static IEnumerator withDelayEnumerator(float seconds, Action act) {
      yield return new WaitForSeconds(seconds);
      act();
    }
  }

  // A coroutine started on a behaviour; disposing it stops it.
  public class UnityCoroutine : IDisposable {
    readonly Coroutine coroutine;
    bool finished;
    public UnityCoroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      coroutine = ASync.start(behaviour, run(enumerator));
    }
    IEnumerator run(IEnumerator e) {
      while (!finished && e.MoveNext()) yield return e.Current;
      finished = true;
    }
    public void Dispose() {
      if (finished) return;
      finished = true;
      ASync.stop(coroutine);
    }
  }

  public static class CoroutineExts {
    public static void stop(this Coroutine coroutine) => ASync.stop(coroutine);
  }

  // Progress from 0 towards 1 over the duration, one step a frame, measured by Time.time.
  public class CoroutineInterval : IEnumerable<Percentage> {
    readonly Duration duration;
    public CoroutineInterval(Duration duration) { this.duration = duration; }
    public IEnumerator<Percentage> GetEnumerator() {
      var start = Time.time;
      var seconds = duration.seconds;
      for (var passed = 0f; passed < seconds; passed = Time.time - start)
        yield return new Percentage(passed / seconds);
    }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
