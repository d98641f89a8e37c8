/*
 * Runs a mining tutorial that waits until every tutorial block in the scene is destroyed. Then it
 * fires the placing tutorial's beforePlacing events, or the completion events when there is no
 * placing tutorial. With a placing tutorial, completion fires once its allBlocksPlacedRx turns
 * true, and canPlaceBlock limits placement to that tutorial's free spots. Enabled instances are
 * registered in a static tracker.
 */
using System;
using System.Linq;
using com.tinylabproductions.TLPLib.Components.dispose;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using AdvancedInspector;
using Assets.modules.code_events.Events;

namespace Code.Blocks {
  public class BlockMiningTutorial : MonoBehaviour, IMB_Start, IMB_OnDestroy, IMB_OnEnable, IMB_OnDisable {
    [SerializeField, NotNull] TutorialBlocks _tutorialBlocks;
    [SerializeField, NotNull, CreateDerived] UnityOptionBlockPlacingTutorial _blockPlacing;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onTutorialComplete;

    public static readonly ActiveInstanceTracker<BlockMiningTutorial> instances = new ActiveInstanceTracker<BlockMiningTutorial>();

    public bool isEnabled => gameObject.activeSelf && enabled;

    public TutorialBlocks tutorialBlocks => _tutorialBlocks;

    public UnityOptionBlockPlacingTutorial blockPlacing => _blockPlacing;

    System.IDisposable subscription = F.emptyDisposable;

    public void Start() {
      // The sequence completes once each block's destroy forwarder has fired; the returned
      // subscription is disposed in OnDestroy so the events do not fire after this object is gone.
      subscription = Future.sequence(
        _tutorialBlocks.blocksWithEvents.map(te => {
          var e = te.blockInScene.gameObject.EnsureComponent<OnDestroyForwarder>();
          // Each block also fires its own onBlockDestroyed events the moment it is destroyed, tied
          // to this object's lifetime.
          e.onEvent.subscribe(gameObject.asDisposableTracker(), _ => te.onBlockDestroyed.invoke());
          return e.onEvent.toFuture();
        })
      ).onCompleteCancellable(_ => _blockPlacing.value.fold(onTutorialComplete, bp => bp.beforePlacing).invoke());

      foreach (var _blockPlacing in this._blockPlacing.value) {
        _blockPlacing.allBlocksPlacedRx.subscribe(gameObject.asDisposableTracker(), allBlocksPlaced => {if (allBlocksPlaced) { onTutorialComplete.invoke(); }});
      }
    }

    public bool canPlaceBlock(Point2D pos, BlockGridManager blockGridManager) {
      BlockPlacingTutorial tutorial;
      // With a placing tutorial, pos must match the grid cell of one of its places and be free;
      // without one, any position is allowed.
      if (_blockPlacing.value.valueOut(out tutorial)) {
				return tutorial.placesWithEvents.Any(a => pos == blockGridManager.worldToGridPos(a.blockPlace.position)) &&
        !blockGridManager.isPositionTaken(pos);
			}
			else return true;
    }

    public void OnDestroy() => subscription.Dispose();

    public void OnEnable() => instances.onEnable(this);

    public void OnDisable() => instances.onDisable(this);

    /// <summary>
    /// Deactivating calls OnDisable, which removes this from instances.
    /// </summary>
    public void destroyTutorial() => gameObject.SetActive(false);
  }
}
