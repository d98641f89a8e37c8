/*
 * Unity component for one grid block. It keeps itself in a shared tracker while enabled and fires
 * inspector-set event arrays when placed, when the cell above is found empty and when a side
 * interaction matches. It also moves or swaps itself on a BlockGridManager. Grid bookkeeping
 * changes at once, while only the sprites parent is tweened from the old cell to the new one. One
 * tween is held at a time and is stopped before a new one starts or when the block is disabled.
 * Spawned effects drive the sprites parent's scale every frame.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using com.tinylabproductions.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  [SelectionBase]
  public class Block : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    /// <summary>
    /// Static and shared by all blocks: OnEnable adds this block and OnDisable removes it, so it
    /// follows enabled blocks only.
    /// </summary>
    public static readonly ActiveInstanceTracker<Block> instances = new ActiveInstanceTracker<Block>();
    
    [SerializeField, CreateDerived, Tab(Tab.Events)] private CodeEvent[] onBlockPlacedEvt = CodeEvent.empty;
    [SerializeField, CreateDerived, Tab(Tab.Events)] private CodeEvent[] noBlockOnTopEvt = CodeEvent.empty;

    /**
     * Called when the block is mined (it's health goes to 0)
     **/
    [SerializeField, CreateDerived, Tab(Tab.Events), FormerlySerializedAs("onBlockMinedEvent")]
    private CodeEvent[] _onBlockMinedEvent = CodeEvent.empty;

    /**
     * Called when the block is mined but the player's inventory is full.
     **/
    [SerializeField, CreateDerived, Tab(Tab.Events)]
    private CodeEvent[] _onBlockMinedWhenInventoryFull = CodeEvent.empty;

    /**
     * Called when block is mined and put into inventory (inventory not full).
     **/
    [SerializeField, CreateDerived, Tab(Tab.Events)]
    private CodeEvent[] _onBlockMinedWhenAddedToInventory = CodeEvent.empty;

    [NotNull, SerializeField, Tab(Tab.Block)] private BlockType _blockType;

    [NotNull, SerializeField, FormerlySerializedAs("spritesParent"), Tab(Tab.References)]
    private Transform _spritesParent;

    [NonEmpty, NotNull, SerializeField, FormerlySerializedAs("spriteRenderers"), Tab(Tab.References)]
    private SpriteRenderer[] _spriteRenderers;

    [SerializeField, Tab(Tab.Effects)] private UnityOptionBlockEffect onPlacedEffect;

    [SerializeField, Tab(Tab.Interactions)] private Interaction[] interactions;

    public virtual bool isMovingBlock { get { return false; } }

    [Serializable]
    class Interaction {
      /// <summary>
      /// The default sets all four side flags, so an interaction left unedited reacts from every
      /// direction.
      /// </summary>
      [SerializeField, Inspect, Enum(true), FormerlySerializedAs("interactionSide")] private InteractionSide _interactionSide =
        InteractionSide.Top | InteractionSide.Right | InteractionSide.Bottom | InteractionSide.Left;
      public InteractionSide interactionSide { get { return _interactionSide; } }

      [SerializeField, NotNull, CreateDerived, FormerlySerializedAs("evt")]
      private CodeEvent[] _evt = CodeEvent.empty;
      [SerializeField, FormerlySerializedAs("type")] BlockType[] types;
      [SerializeField, FormerlySerializedAs("effect")] private UnityOptionBlockEffect _effect;

      private int lastInteractionFrame;
      /// <summary>
      /// Stays false for the rest of the frame after interact runs, so each interaction fires at
      /// most once per frame even if several neighbours call interactWith.
      /// </summary>
      public bool canInteract { get { return lastInteractionFrame != Time.frameCount; } }

      public void interact(Vector3 blockPosition) {
        lastInteractionFrame = Time.frameCount;
        _evt.invoke();
        // The optional effect is spawned unparented at the block's position, so it does not follow
        // later moves.
        foreach (var effect in _effect.value)
          Instantiate(effect, blockPosition, Quaternion.identity);
      }

      public bool isItTypeOf(BlockType type) {
        // Stops at the first match; an empty types array never matches.
        foreach (var t in types) if (t == type) return true;
        return false;
      }
    }

    [Flags]
    public enum InteractionSide : byte {
      /// <summary>
      /// Each side is its own bit (1, 2, 4, 8), so sides combine; for example, Top | Left is 9.
      /// </summary>
      Top = 1 << 0, Right = 1 << 1, Bottom = 1 << 2, Left = 1 << 3
    }

    /**
     * Damage this block does to terrain.
     * */
    [NonSerialized]
    public float damage;

    public void OnEnable() { instances.onEnable(this); }
    private Option<TweenManager> _animation;

    public void blockAddedToManager(BlockGridManager gridManager) {
      // The check is pushed to the next frame, so it sees the grid as it stands one frame after
      // the block was added.
      if (noBlockOnTopEvt.isSet()) {
        ASync.NextFrame(() => {
          // Unity objects compare false once destroyed, so a block destroyed within that frame
          // skips the check.
          if (!this) return;

          if (isBlockOnTopFree(gridManager)) noBlockOnTopEvt.invoke();
        });
      }
    }

    public void OnDisable() {
      stopAnimations();
      instances.onDisable(this);
    }

    private void stopAnimations() {
      foreach (var tweenManager in _animation) tweenManager.stop();
    }

    private bool isBlockOnTopFree(BlockGridManager grid) {
      var selfGridPos = grid.worldToGridPos(transform.position);
      // The cell above has y plus one; for example, a block at (3,5) checks (3,6).
      var blockOnTop = new Point2D(selfGridPos.x, selfGridPos.y + 1);
      return !grid.isPositionTaken(blockOnTop);
    }

    /**
     * Should be called once the block is placed to order blocks as they animate on Y axis correctly.
     * */
    public void setOrderInLayer(Point2D position) {
      // The sorting order is x plus y, shared by all the block's renderers. For example, cells
      // (2,3) and (4,1) both get 5.
      var orderInLayer = position.x + position.y;
      foreach (var sr in _spriteRenderers) sr.sortingOrder = orderInLayer;
    }

    public void interactWith(BlockType other, InteractionSide side) {
      foreach (var interaction in interactions) {
        // Every matching interaction fires, not just the first, and each is limited to once per
        // frame.
        if (interaction.interactionSide.contains(side) && interaction.isItTypeOf(other) && interaction.canInteract) {
          interaction.interact(transform.position);
        }
      }
    }

    public virtual void invokeOnPlaced(BlockGridManager gridManager) {
      onBlockPlacedEvt.invoke();
      var position = transform.position;
      // Each effect is parented to the block and, through initBlockEffect, drives the sprites
      // parent's scale.
      foreach (var backing in onPlacedEffect.value) {
        initBlockEffect(
          Instantiate(
            backing, 
            position, 
            Quaternion.identity,
            transform
          ),
          spritesParent
        );
      }
    }

    private static void initBlockEffect(BlockEffect backing, Transform blockParent) {
      var backingTransform = backing.transform;
      // The coroutine runs on the effect, so the scale copying lasts only as long as that effect
      // runs coroutines.
      backing.StartCoroutine(ASync.everyFrameEnumerator(() => blockParent.localScale =  backingTransform.localScale));
    }

    /// <summary>
    /// Keeps inventory-full effects from overlapping; it is reset after the spawned effect's
    /// duration.
    /// </summary>
    private bool _canInvokeInventoryEffect = true;
    public void tryToInvokeInventoryIsFullEffect(BlockEffect inventoryIsFullEffect) {
      if (_canInvokeInventoryEffect) {
        _canInvokeInventoryEffect = false;
        var effect = Instantiate(inventoryIsFullEffect, transform.position, Quaternion.identity);
        initBlockEffect(effect, spritesParent);
        ASync.WithDelay(effect.duration, () => _canInvokeInventoryEffect = true, this);
      }
    }

    public void moveOrSwap(Point2D newPos, BlockGridManager grid, float duration) {
      var otherBlock = grid.getBlock(newPos);
      if(otherBlock.isSome) {
        // Safe to unwrap because isSome was just checked; the occupied target leads to a swap with
        // a linear ease.
        swap(otherBlock.__unsafeGetValue, grid, duration, Eases.linear);
      }
      else {
        moveTo(newPos, grid, duration, Eases.linear);
      }
    }

    private int lastMoveFrame;
    /// <summary>
    /// Set only by moveTo; swap does not update it.
    /// </summary>
    public bool movedThisFrame { get { return lastMoveFrame == Time.frameCount; } }

    public void moveTo(Point2D newPos, BlockGridManager grid, float duration, Ease ease) {
      lastMoveFrame = Time.frameCount;
      var prevPos = grid.worldToGridPos(transform.position);
      grid.removeBlock(prevPos);
      grid.addBlockToGrid(newPos, this);
      // Only the sprites parent is tweened here, from the old cell's world position to the new
      // one.
      animateVisualPosition(grid, prevPos, newPos, duration, ease);
    }

    private void animateVisualPosition(BlockGridManager grid, Point2D from, Point2D to, float duration, Ease ease) {
      // Stops the previous tween first, so two tweens never drive spritesParent at once.
      stopAnimations();
      _animation = Tweener.tweenPosition(
        spritesParent,
        grid.gridToWorldPos(@from),
        grid.gridToWorldPos(to),
        ease: ease,
        duration: duration
      ).managed().play().some();
    }

    public void swap(Block other, BlockGridManager grid, float duration, Ease ease) {
      var thisPos = grid.worldToGridPos(transform.position);
      var otherPos = grid.worldToGridPos(other.transform.position);
      // Both cells are cleared before either add, so neither add finds its cell still held by the
      // other block.
      grid.removeBlock(thisPos);
      grid.removeBlock(otherPos);
      grid.addBlockToGrid(otherPos, this);
      grid.addBlockToGrid(thisPos, other);

      // Each block animates in the opposite direction over the same duration and ease.
      animateVisualPosition(grid, thisPos, otherPos, duration, ease);
      other.animateVisualPosition(grid, otherPos, thisPos, duration, ease);
    }
    
    private enum Tab {
      Block, References, Events, Effects, Interactions
    }

    public BlockType blockType { get { return _blockType; } }
    public Transform spritesParent { get { return _spritesParent; } }
    public SpriteRenderer[] spriteRenderers { get { return _spriteRenderers; } }
    public CodeEvent[] onBlockMinedEvent { get { return _onBlockMinedEvent; } }
    public CodeEvent[] onBlockMinedWhenInventoryFull { get { return _onBlockMinedWhenInventoryFull; } }
    public CodeEvent[] onBlockMinedWhenAddedToInventory { get { return _onBlockMinedWhenAddedToInventory; } }
  }
}
