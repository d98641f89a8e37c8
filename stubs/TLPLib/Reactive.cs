// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Reactive): observables, subjects, subscriptions, reactive values (RxVal/RxRef) and their operators.
using System;
using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Components.dispose;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Reactive {
  public interface ISubscription : IDisposable {
    void unsubscribe();
  }

  public class Subscription : ISubscription {
    public static readonly ISubscription empty = new Subscription(() => {});
    Action onUnsubscribe;
    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }
    public void unsubscribe() {
      var f = onUnsubscribe;
      onUnsubscribe = null;
      f?.Invoke();
    }
    public void Dispose() => unsubscribe();
  }

  public interface IObserver<in A> { void push(A a); }

  public interface IObservable<out A> {
    ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent);
    // also reached without importing this namespace (LevelSelectPanelGrid)
    ISubscription subscribe(GameObject tracker, Act<A> onEvent) => subscribe(tracker.asDisposableTracker(), onEvent);
  }

  public class Observable<A> : IObservable<A> {
    readonly List<Subscriber> subscribers = new List<Subscriber>();
    class Subscriber { public Act<A> onEvent; }
    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var s = new Subscriber { onEvent = onEvent };
      subscribers.Add(s);
      var sub = new Subscription(() => { s.onEvent = null; subscribers.Remove(s); });
      tracker.track(sub);
      return sub;
    }
    protected void submit(A a) {
      foreach (var s in subscribers.ToArray()) s.onEvent?.Invoke(a);
    }
  }

  public class Subject<A> : Observable<A>, IObserver<A> {
    public void push(A a) => submit(a);
  }

  // An observable made from a subscribe function.
  public class LambdaObservable<A> : IObservable<A> {
    readonly Fn<IDisposableTracker, Act<A>, ISubscription> f;
    public LambdaObservable(Fn<IDisposableTracker, Act<A>, ISubscription> f) { this.f = f; }
    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) => f(tracker, onEvent);
  }

  // A value that changes over time; subscribing gives the current value first, then each change.
  public interface IRxVal<out A> : IObservable<A>, Val<A> {
    ISubscription subscribeWithoutEmit(IDisposableTracker tracker, Act<A> onChange);
  }

  public interface IRxRef<A> : IRxVal<A>, Ref<A> { new A value { get; set; } }

  public class RxRef<A> : IRxRef<A> {
    A _value;
    readonly Subject<A> changes = new Subject<A>();
    public RxRef(A initial) { _value = initial; }
    protected virtual A read() => _value;
    protected virtual void write(A a) => _value = a;
    public A value {
      get => read();
      set {
        if (EqualityComparer<A>.Default.Equals(read(), value)) return;
        write(value);
        changes.push(value);
      }
    }
    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = changes.subscribe(tracker, onEvent);
      onEvent(value);
      return sub;
    }
    // also reached without importing this namespace (CarAudio)
    public ISubscription subscribe(GameObject tracker, Act<A> onEvent) => subscribe(tracker.asDisposableTracker(), onEvent);
    public ISubscription subscribeWithoutEmit(IDisposableTracker tracker, Act<A> onChange) => changes.subscribe(tracker, onChange);
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value = default) => new RxRef<A>(value);
  }

  // A value computed from other values; each subscriber is told only when its result changes.
  public class RxValDerived<A> : IRxVal<A> {
    readonly Fn<A> compute;
    readonly IObservable<Unit>[] sources;
    public RxValDerived(Fn<A> compute, params IObservable<Unit>[] sources) { this.compute = compute; this.sources = sources; }
    /// <summary>
    /// Each read runs compute again in this stub, unlike the library's derived values, which keep
    /// their current value and update it when a source changes.
    /// </summary>
    public A value => compute();
    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = subscribeWithoutEmit(tracker, onEvent);
      onEvent(value);
      return sub;
    }
    public ISubscription subscribeWithoutEmit(IDisposableTracker tracker, Act<A> onChange) {
      var last = value;
      var subs = sources.Select(s => s.subscribe(NoOpDisposableTracker.instance, _ => {
        var current = value;
        if (EqualityComparer<A>.Default.Equals(last, current)) return;
        last = current;
        onChange(current);
      })).ToArray();
      var sub = new Subscription(() => { foreach (var s in subs) s.unsubscribe(); });
      tracker.track(sub);
      return sub;
    }
  }

  public static class RxVal {
    public static IRxVal<A> cached<A>(A value) => new RxRef<A>(value);
    internal static IObservable<Unit> changes<A>(IRxVal<A> rx) => new LambdaObservable<Unit>((t, f) => rx.subscribeWithoutEmit(t, _ => f(F.unit)));
  }

  public static class ObservableOps {
    public static ISubscription subscribe<A>(this IObservable<A> o, GameObject tracker, Act<A> onEvent) =>
      o.subscribe(tracker.asDisposableTracker(), onEvent);
    public static IObservable<B> map<A, B>(this IObservable<A> o, Fn<A, B> f) =>
      new LambdaObservable<B>((t, act) => o.subscribe(t, a => act(f(a))));
    public static IObservable<A> filter<A>(this IObservable<A> o, Fn<A, bool> p) =>
      new LambdaObservable<A>((t, act) => o.subscribe(t, a => { if (p(a)) act(a); }));
    public static IObservable<A> join<A>(this IObservable<A> o, IObservable<A> other) => joinAll(new[] { o, other });
    public static IObservable<A> joinAll<A>(this IEnumerable<IObservable<A>> observables) {
      var all = observables.ToArray();
      return new LambdaObservable<A>((t, act) => {
        var subs = all.Select(o => o.subscribe(NoOpDisposableTracker.instance, act)).ToArray();
        var sub = new Subscription(() => { foreach (var s in subs) s.unsubscribe(); });
        t.track(sub);
        return sub;
      });
    }
    // Completes with the first event.
    public static Future<A> toFuture<A>(this IObservable<A> o) {
      var f = Future<A>.async(out var p);
      ISubscription sub = null;
      sub = o.subscribe(NoOpDisposableTracker.instance, a => { sub?.unsubscribe(); p.tryComplete(a); });
      if (f.isCompleted) sub.unsubscribe();
      return f;
    }
    // Holds the latest event, starting from the initial value.
    public static IRxVal<A> toRxVal<A>(this IObservable<A> o, A initial) {
      var rx = new RxRef<A>(initial);
      o.subscribe(NoOpDisposableTracker.instance, a => rx.value = a);
      return rx;
    }
  }

  public static class RxValOps {
    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> f) => new RxValDerived<B>(() => f(rx.value), RxVal.changes(rx));
    public static IRxVal<R> zip<A, B, R>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, R> f) =>
      new RxValDerived<R>(() => f(a.value, b.value), RxVal.changes(a), RxVal.changes(b));
    public static IRxVal<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IRxVal<B>> f) =>
      new RxValDerived<B>(() => f(rx.value).value, new LambdaObservable<Unit>((t, act) => {
        ISubscription inner = null;
        void resubscribe() {
          inner?.unsubscribe();
          inner = f(rx.value).subscribeWithoutEmit(NoOpDisposableTracker.instance, _ => act(F.unit));
        }
        resubscribe();
        var outer = rx.subscribeWithoutEmit(NoOpDisposableTracker.instance, _ => { resubscribe(); act(F.unit); });
        var sub = new Subscription(() => { outer.unsubscribe(); inner.unsubscribe(); });
        t.track(sub);
        return sub;
      }));
    // For each value, starts the coroutine it gives, stopping the one started for the previous value.
    public static ISubscription bind<A>(this IRxVal<A> rx, IDisposableTracker tracker, Fn<A, Coroutine> f) {
      Coroutine current = null;
      var sub = rx.subscribe(tracker, a => {
        current?.stop();
        current = f(a);
      });
      tracker.track(new Subscription(() => current?.stop()));
      return sub;
    }
  }

  // Pushes the collisions of its object: each enter and each frame's stay.
  public class Collision2DObs : MonoBehaviour {
    readonly Subject<Collision2D> _collisionEnterStay = new Subject<Collision2D>();
    public IObservable<Collision2D> collisionEnterStay => _collisionEnterStay;
    void OnCollisionEnter2D(Collision2D c) => _collisionEnterStay.push(c);
    void OnCollisionStay2D(Collision2D c) => _collisionEnterStay.push(c);
  }
}
