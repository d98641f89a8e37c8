/*
 * Makes a block that, when placed, fires its placement events and soaks up every liquid block
 * within a radius. Each liquid block's sprites glide to the sponge's cell and shrink to nothing,
 * while the block objects themselves are destroyed. All these tweens run in parallel in one
 * timeline. A temporary parent object holds the sprites until the timeline ends, and then it is
 * destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Tween.fun_tween;

namespace Code.Blocks {
  public class MinecraftSponge : Block {
    [SerializeField, CreateDerived] CodeEvent[] onPlace = CodeEvent.empty;
    [SerializeField] uint radius;
    [SerializeField, Help(AHelpAttribute.Type.Info, "Don't set 'from' value higher than 'to'")]
    FRange suctionDuration;
    
    public override void invokeOnPlaced(BlockGridManager gridManager) {
      base.invokeOnPlaced(gridManager);
      onPlace.invoke();
      // The sprites are moved under this object so they keep animating after their blocks are
      // destroyed. It is removed when the timeline ends.
      var spriteParent = new GameObject("Sprite parents of liquid blocks");
      var anim = animations(spriteParent, gridManager.worldToGridPos(transform.position), gridManager);
      var timeline = TweenTimeline.parallelEnumerable(anim).build();
      timeline.managed().play().onEnd.subscribe(
        gameObject,
        _ => Destroy(spriteParent)
      );
    }

    TweenManager tweenManager;
    /// <summary>
    /// This is a lazy iterator: each block's sprites are reparented and the block is destroyed only
    /// as the timeline consumes its two tweens. One random duration per block is shared by the move
    /// and the shrink so both finish together.
    /// </summary>
    IEnumerable<TweenTimelineElement> animations(
      GameObject spriteParent, Point2D startPos, BlockGridManager grid
    ) {
      var blocks = getBlocks(startPos, grid);
      foreach (var block in blocks) {
        block.spritesParent.SetParent(spriteParent.transform);
        var dur = suctionDuration.random;
        var pos = block.transform.position;
        yield return Tweener.tweenPosition(
          block.spritesParent.transform,
          pos, grid.gridToWorldPos(startPos),
          Eases.sineIn, dur
        );
        yield return Tweener.tweenScale(
          block.spritesParent.transform,
          block.spritesParent.localScale, Vector3.zero, 
          Eases.sineIn, dur
        );
        // The block's sprites have already been reparented above, so destroying the block leaves
        // its animation running.
        Destroy(block.gameObject);
      }
    }

    /// <summary>
    /// Takes the positions around the start cell within radius, keeps those occupied by liquid, and
    /// maps each one to its block through getBlock.
    /// </summary>
    IEnumerable<Block> getBlocks(Point2D startPos, BlockGridManager grid) 
      => startPos.around(radius).Where(grid.isPositionTakenByLiquid).collect(grid.getBlock);
  }
}
