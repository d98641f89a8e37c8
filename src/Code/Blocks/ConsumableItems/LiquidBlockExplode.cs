/*
 * After an optional delay, spawns copies of a liquid block on free grid cells around this block's
 * cell, chosen at random and limited by quantity, then fires onStart. The coroutine started on
 * placement gathers the free cells within radius and instantiates one copy at each chosen world
 * position.
 */
using System.Collections;
using System.Linq;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks.ConsumableItems {
  using System.Collections.Generic;
  using com.tinylabproductions.TLPLib.Extensions;

  public class LiquidBlockExplode : Block {
    [SerializeField, NotNull] LiquidBlock liquidBlock;

    [SerializeField] int quantity;
    [SerializeField] uint radius;
    [SerializeField, Range(0, 10)] float delayBeforeStart;
    [SerializeField, CreateDerived] [NotNull] CodeEvent[] onStart = CodeEvent.empty;
    
    public override void invokeOnPlaced(BlockGridManager gridManager) {
      base.invokeOnPlaced(gridManager);
      StartCoroutine(startSpawning(gridManager));
    }

    private IEnumerator startSpawning(BlockGridManager grid) {
      if (delayBeforeStart > 0) {
        yield return new WaitForSeconds(delayBeforeStart);
      }

      // Every spawned copy is parented under this new object, which is created even when no cell
      // is free.
      var container = new GameObject("Water Explosion Parts");
      // The generator is passed by reference so takeRandomly can advance it.
      var rnd = Rng.now;
      var emptyPositions = getEmptyPositions(grid.worldToGridPos(transform.position), grid)
        .takeRandomly(quantity, ref rnd);

      foreach (var emptyPosition in emptyPositions) {
        Instantiate(
          original: liquidBlock, 
          position: emptyPosition, 
          rotation: Quaternion.identity,
          parent: container.transform
        );
      }
      
      onStart.invoke();
    }

    /// <summary>
    /// Cells come from around(radius), taken cells are dropped, and the rest are converted to world
    /// positions for Instantiate.
    /// </summary>
    private IEnumerable<Vector2> getEmptyPositions(Point2D startPos, BlockGridManager grid) =>
      startPos.around(radius).Where(p => !grid.isPositionTaken(p)).Select(grid.gridToWorldPos);
  }
}
