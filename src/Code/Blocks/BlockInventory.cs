/*
 * Keeps a carousel of inventory slots in step with a count for each block type. Init wires swipes
 * and arrow clicks to the carousel, merges them into one touch stream, and mirrors the carousel's
 * current element into the selected block type. addBlocks makes a slot the first time a type is
 * added, and the slot's text follows its count through a subscription. consumeBlocks lowers the
 * count, or removes and destroys the slot when the count would reach zero. Disposing Init ends the
 * subscriptions held in dt.
 */
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.Swiping;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class BlockInventory : MonoBehaviour {
    [SerializeField, NotNull] private BlockInventoryCarousel slotCarousel;
    [SerializeField, NotNull] SwipeMonoBehaviour swipe;
    [SerializeField, NotNull] UIClickForwarder next;
    [SerializeField, NotNull] UIClickForwarder previous;
    [SerializeField, NotNull] BlockInventorySlot slotPrefab;

    public class Init : IDisposable {
      readonly BlockInventory backing;

      readonly DisposableTracker dt = new DisposableTracker();

      readonly Dictionary<BlockType, SlotData> blocksOwned = new Dictionary<BlockType, SlotData>();

      readonly IRxRef<Option<BlockType>> _currentlySelectedBlockType;

      public readonly com.tinylabproductions.TLPLib.Reactive.IObservable<Unit> inventoryTouch;

      public IRxVal<Option<BlockType>> currentlySelectedBlockType => _currentlySelectedBlockType;

      public Init(BlockInventory backing) {
        _currentlySelectedBlockType = RxRef.a(Option<BlockType>.None);
        this.backing = backing;
        // Fires on a swipe, on either arrow click or on a click of the carousel's main item;
        // swipes are mapped to Unit so the four streams can be joined.
        inventoryTouch = backing.swipe.swipe.map(_ => F.unit).join(backing.previous.onClick).join(backing.next.onClick).join(backing.slotCarousel.mainItem.onClick);

        directionClickHandler(backing.next.onClick, c => c.nextPage());
        directionClickHandler(backing.previous.onClick, c => c.prevPage());

        backing.slotCarousel.currentElement.subscribe(dt, slotOpt => {
          // Only a non-empty element updates the selection, so when the carousel has no current
          // element the last selection stays.
          foreach (var slot in slotOpt) _currentlySelectedBlockType.value = slot.type;
        });

        backing.swipe.swipe.subscribe(dt, backing.slotCarousel.handleCarouselSwipe);
      }

      void directionClickHandler(com.tinylabproductions.TLPLib.Reactive.IObservable<Unit> directionClick, Act<BlockInventoryCarousel> onDirectionClick) => directionClick
        .subscribe(dt, _ => onDirectionClick(backing.slotCarousel));

      Option<SlotData> getSlotData(BlockType type) => blocksOwned.get(type);

      public void addBlocks(BlockType type, uint amount) {
        // The factory runs only for a type with no slot yet; either way the returned slot's count
        // is raised, so a new slot goes from 0 to amount, e.g. adding 3 stone twice gives 3, then
        // 6.
        getSlotData(type).getOrElse(() => {
          var slot = backing.slotPrefab.clone(parent: backing.slotCarousel.transform);
          slot.setBlockType(type);
          backing.slotCarousel.editElements(elements => elements.Add(slot));
          // The new slot is the last element, so the carousel animates to it.
          backing.slotCarousel.setPageAnimated(backing.slotCarousel.elementsCount - 1);

          var slotData = new SlotData(RxRef.a<uint>(), slot);

          // Each change to the count is written into the slot's text.
          slotData.amountOfItem.subscribe(dt, slotData.slotView.setBlockAmount);
          blocksOwned.Add(type, slotData);

          return slotData;
        }).amountOfItem.value += amount;
      }

      public void consumeBlocks(BlockType type, uint amount) {
        foreach (var slotData in getSlotData(type)) {
          // The strict comparison means consuming the whole count or more removes the slot instead
          // of leaving zero: with 5 held, consuming 3 leaves 2, consuming 5 removes it. An unknown
          // type does nothing.
          if (slotData.amountOfItem.value > amount)
            slotData.amountOfItem.value -= amount;
          else {
            backing.slotCarousel.editElements(elements => {
              elements.Remove(slotData.slotView);
              UnityEngine.Object.Destroy(slotData.slotView.gameObject);
            }, rebuildArrows: true);
            blocksOwned.Remove(type);
          }
        }
      }

      /// <summary>
      /// False for a type with no slot, otherwise true when the count is at least amount.
      /// </summary>
      public bool hasAmountOfBlocks(BlockType type, uint amount) =>
        getSlotData(type).fold(false, a => a.amountOfItem.value >= amount);

      public void Dispose() => dt.Dispose();
    }

    /// <summary>
    /// Pairs a slot's count with its view; equality and hash are built from both fields.
    /// </summary>
    struct SlotData : IEquatable<SlotData> {
      public readonly IRxRef<uint> amountOfItem;
      public readonly BlockInventorySlot slotView;

      public SlotData(IRxRef<uint> amountOfItem, BlockInventorySlot slotView) {
        this.amountOfItem = amountOfItem;
        this.slotView = slotView;
      }

      public override string ToString() => $"SlotData(amountOfItem: {amountOfItem}, slotView: {slotView})";

      public override int GetHashCode() {
        // Combines the field hashes by multiplying by 397 and xoring; unchecked lets overflow
        // wrap.
        unchecked {
          var result = 0;
          result = result * 397 ^ (amountOfItem?.GetHashCode() ?? 0);
          result = result * 397 ^ (slotView == null ? 0 : slotView.GetHashCode());
          return result;
        }
      }

      public bool Equals(SlotData other) =>
          amountOfItem.Equals(other.amountOfItem)
          && slotView.Equals(other.slotView);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is SlotData && Equals((SlotData) obj);
      }

      public static bool operator ==(SlotData left, SlotData right) => left.Equals(right);
      public static bool operator !=(SlotData left, SlotData right) => !left.Equals(right);
    }
  }
}
