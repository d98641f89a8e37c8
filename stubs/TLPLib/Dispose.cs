// Stand-in for the studio's library (com.tinylabproductions.TLPLib.dispose, Components.dispose): disposable trackers, also one tied to a GameObject's life.
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.dispose;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.dispose {
  public interface IDisposableTracker : IDisposable {
    void track(IDisposable a);
  }

  public class DisposableTracker : IDisposableTracker {
    readonly List<IDisposable> list = new List<IDisposable>();
    public void track(IDisposable a) => list.Add(a);
    public void Dispose() {
      var all = list.ToArray();
      list.Clear();
      foreach (var a in all) a.Dispose();
    }
  }

  public class NoOpDisposableTracker : IDisposableTracker {
    public static readonly NoOpDisposableTracker instance = new NoOpDisposableTracker();
    public void track(IDisposable a) {}
    public void Dispose() {}
  }
}

namespace com.tinylabproductions.TLPLib.Components.dispose {
  // Disposes what it tracks when its GameObject is destroyed.
  public class GameObjectDisposeTracker : MonoBehaviour, IDisposableTracker {
    readonly DisposableTracker tracker = new DisposableTracker();
    public void track(IDisposable a) => tracker.track(a);
    public void Dispose() => tracker.Dispose();
    void OnDestroy() => tracker.Dispose();
  }

  public static class DisposableTrackerExts {
    public static IDisposableTracker asDisposableTracker(this GameObject go) =>
      go.GetComponent<GameObjectDisposeTracker>() ?? go.AddComponent<GameObjectDisposeTracker>();
  }
}
