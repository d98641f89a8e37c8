/*
 * Once placed on the grid, steps the linked block one cell at a time in a fixed direction,
 * destroying each destroyable block in its path and firing events, then removes itself. Placement
 * starts a coroutine that waits, loops stepCount times over clear-move-wait steps, and ends by
 * calling destroySelf, which also disposes that coroutine.
 */
using System;
using System.Collections;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.eases;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  public class BlockAnihilator : Block {
    [SerializeField, NotNull] Block block;

    /// <summary>
    /// With zero steps the loop is skipped, so destroySelf runs right after the start delay.
    /// </summary>
    [SerializeField] uint stepCount;
    [SerializeField, Range(0, 10)] float stepDuration;
    [SerializeField] SerializedEase ease = new SerializedEase(SimpleSerializedEase.InOutQuad);
    [SerializeField, Range(-1, 1)] int stepDirectionX, stepDirectionY;

    [SerializeField, Range(0, 60)] float selfDestroyDuration;

    [SerializeField, CreateDerived] [NotNull] CodeEvent[] onTargetBlockDestroy = CodeEvent.empty;
    [SerializeField, Range(0, 60)] float delayBeforeStart;
    [SerializeField, CreateDerived] [NotNull] CodeEvent[] onSelfDestroy = CodeEvent.empty;

    IDisposable moveBlockCoroutine = F.emptyDisposable;
    
    public override void invokeOnPlaced(BlockGridManager gridManager) {
      base.invokeOnPlaced(gridManager);
      // The handle is kept so destroySelf can dispose the running coroutine.
      moveBlockCoroutine = new UnityCoroutine(this, moveBlock(gridManager));
    }

    private IEnumerator moveBlock(BlockGridManager grid) {
      if (delayBeforeStart > 0) {
        yield return new WaitForSeconds(delayBeforeStart);
      }

      // A single wait object, built from the field of the same name, is reused for every step.
      var stepDuration = new WaitForSeconds(this.stepDuration);
      for (var stepI = 0; stepI < stepCount; stepI++) {
        var currentPosition = grid.worldToGridPos(block.gameObject.transform.position);
        // With direction (1, 0), a block at cell (3, 2) targets cell (4, 2).
        var targetPosition = currentPosition + new Point2D(stepDirectionX, stepDirectionY);

        foreach (var targetBlock in grid.getBlock(targetPosition)) {
          if (targetBlock.blockType.destroyable) {
            targetBlock.onBlockMinedEvent.invoke();
            Destroy(targetBlock.gameObject);
            onTargetBlockDestroy.invoke();
          }
          else {
            destroySelf();
            yield return null;
          }
        }

        // The move happens only after the target cell has been cleared, and it is given the same
        // duration as the wait that follows.
        block.moveTo(targetPosition, grid, this.stepDuration, ease.ease);
        yield return stepDuration;
      }

      destroySelf();
    }

    private void destroySelf() {
      onSelfDestroy.invoke();
      moveBlockCoroutine.Dispose();
      // The game object is removed after selfDestroyDuration seconds.
      Destroy(gameObject, selfDestroyDuration);
    }
  }
}
