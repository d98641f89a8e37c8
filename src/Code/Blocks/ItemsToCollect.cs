/*
 * Treats the destruction of each listed GameObject as collecting it and fires the configured code
 * events once every listed object has been destroyed. Each object is given an OnDestroyForwarder
 * whose destroy event is turned into a future, and Future.sequence combines these into one future
 * that completes when all of them have. Both values are lazy, so no forwarder is attached until
 * they are first forced. Start forces them and subscribes; OnDestroy cancels the subscription.
 */
using System;
using System.Linq;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using static com.tinylabproductions.TLPLib.Concurrent.ASync;
using static com.tinylabproductions.TLPLib.Extensions.ArrayExts;
using static com.tinylabproductions.TLPLib.Extensions.GameObjectExts;
using static com.tinylabproductions.TLPLib.Functional.F;
using static com.tinylabproductions.TLPLib.Reactive.ObservableOps;
using AdvancedInspector;
using static com.tinylabproductions.TLPLib.Functional.LazyValExts;
using static Assets.modules.code_events.Events.CodeEventExts;

namespace Code.Blocks {
  public class ItemsToCollect : MonoBehaviour, IMB_Start, IMB_OnDestroy {
    [HideInInspector]
    public readonly LazyVal<CollectableGameObject[]> collectables;
    [HideInInspector]
    public readonly LazyVal<Future<Unit[]>>          allItemsCollected;

    public struct CollectableGameObject {
      private readonly GameObject go;
      public readonly Future<Unit> collected;
      private Option<GameObject> _goOpt;
      /// <summary>
      /// A destroyed Unity object compares equal to null, so this returns None once the object is
      /// gone.
      /// </summary>
      public Option<GameObject> goOpt => go == null ? _goOpt = Option<GameObject>.None : _goOpt;
      public CollectableGameObject(GameObject go, Future<Unit> collected) {
        this.go = go;
        this.collected = collected;
        _goOpt = opt(go);
      }
    }
    [SerializeField, NotNull, NonEmpty] private GameObject[] _list;
    [SerializeField, NotNull, CreateDerived] private CodeEvent[] _onComplete = emptyArray<CodeEvent>();

    private ItemsToCollect() {
      // Wrapped in a lazy value so _list is read only when first forced, not during construction.
      collectables = F.lazy(() => 
        _list.map(go => 
          new CollectableGameObject(go, toFuture(go.EnsureComponent<OnDestroyForwarder>().onEvent)))
      );

      // Built from the same lazy collectables, so both values share one set of futures.
      allItemsCollected = collectables.lazyMap(list => 
        Future.sequence(list.Select(go => go.collected))
      );
    }

    private IDisposable sub = emptyDisposable;
    /// <summary>
    /// Forcing strict here also forces collectables, attaching the forwarders at Start.
    /// </summary>
    public void Start() =>
      sub = allItemsCollected.strict.onCompleteCancellable(_ => _onComplete.invoke());
    /// <summary>
    /// Cancelling prevents the completion events from firing after this component is destroyed.
    /// </summary>
    public void OnDestroy() => sub.Dispose();
  }
}
