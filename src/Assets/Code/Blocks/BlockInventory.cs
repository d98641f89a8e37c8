/*
 * Inventory of owned block types and their counts, shown as slots in a carousel. Init takes the
 * serialized views of a BlockInventory and creates defaultSlotCount empty slots up front. It hooks
 * the next and previous buttons to page the carousel, and copies the carousel's current element
 * into currentlySelectedBlockType. The first addBlocks for a type gives it a slot, reusing a
 * pre-created one before cloning more, focuses that slot and binds its count to the slot's label.
 * consumeBlocks and hasAmountOfBlocks check counts. All subscriptions go into one tracker, and
 * Dispose releases them.
 */
using System.Collections.Generic;
using System.Linq;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Collection;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Blocks
{
    public class BlockInventory : MonoBehaviour
    {
        [SerializeField, NotNull]
        BlockInventoryCarousel slotCarousel;
        [SerializeField, NotNull]
        UIClickForwarder next, previous;
        [SerializeField, NotNull]
        BlockInventorySlot slotPrefab;
        [SerializeField]
        uint defaultSlotCount = 3;

        /// <summary>
        /// Pairs a type's reactive count with the slot view that displays it.
        /// </summary>
        private struct SlotData
        {
            public readonly IRxRef<uint> amountOfItem;
            public readonly BlockInventorySlot slotView;

            public SlotData(IRxRef<uint> amountOfItem, BlockInventorySlot slotView) {
                this.amountOfItem = amountOfItem;
                this.slotView = slotView;
            }
        }

        public class Init : System.IDisposable
        {
            private readonly BlockInventory backing;
            private readonly DisposableTracker dt = new DisposableTracker();
            private readonly Dictionary<BlockType, SlotData> blocksOwned = new Dictionary<BlockType, SlotData>();
            /// <summary>
            /// Pre-created slots with no block type yet, handed out in creation order by
            /// getSlotView.
            /// </summary>
            private readonly List<BlockInventorySlot> initialFreeSlots;

            private readonly IRxRef<Option<BlockType>> _currentlySelectedBlockType =
                RxRef.a(Option<BlockType>.None);
            public IRxVal<Option<BlockType>> currentlySelectedBlockType => _currentlySelectedBlockType;

            public Init(BlockInventory backing) {
                this.backing = backing;
                initialFreeSlots = Enumerable2.fromImperative(
                    backing.defaultSlotCount.toIntClamped(), i => initializeNewSlot()).ToList();

                subscribeDirectionClick(backing.next.onClick, c => c.nextPage());
                subscribeDirectionClick(backing.previous.onClick, c => c.prevPage());

                // An empty current element leaves the selection unchanged; selecting a slot with
                // no type yet sets the selection to None.
                backing.slotCarousel.currentElement.subscribe(dt, slotOpt => {
                    foreach (var slot in slotOpt) _currentlySelectedBlockType.value = slot.type;
                });

                void subscribeDirectionClick(IObservable<Unit> directionClick, 
                                             System.Act<BlockInventoryCarousel> onDirectionClick) =>
                    directionClick.subscribe(dt, _ => onDirectionClick(backing.slotCarousel));
            }

            private BlockInventorySlot initializeNewSlot() {
                var slot = backing.slotPrefab.clone(parent: backing.slotCarousel.transform);
                backing.slotCarousel.editElements(elements => elements.Add(slot), false);
                // Index of the slot just appended, captured so that clicking it pages the carousel
                // there; the third slot created gets index 2.
                var itemAddedToPage = backing.slotCarousel.elementsCount - 1;
                slot.clickedOn.subscribe(dt, 
                                         blockTypeOpt => backing.slotCarousel.setPageAnimated(itemAddedToPage));
                return slot;
            }

            private BlockInventorySlot getSlotView() {
                // New slots are cloned only after every pre-created slot has been handed out.
                if (initialFreeSlots.isEmpty()) return initializeNewSlot();
                else {
                    var slot = initialFreeSlots.First();
                    initialFreeSlots.Remove(slot);
                    return slot;
                }
            }

            private void setFocusToBlockType(BlockType type) {
                foreach (var slotData in getSlotData(type)) {
                    // The index is looked up on the carousel's current element list, so it
                    // reflects where the slot sits at that moment.
                    backing.slotCarousel.editElements(elements => {
                        backing.slotCarousel.setPageAnimated(elements.IndexOf(slotData.slotView));
                    }, true);
                    _currentlySelectedBlockType.value = slotData.slotView.type;
                }
            }

            private Option<SlotData> getSlotData(BlockType type) => blocksOwned.get(type);

            public void addBlocks(BlockType type, uint amount) {
                // Runs only for a type's first addBlocks: it creates the slot with count 0, binds
                // the label, registers the type and moves focus to it.
                var slotData = getSlotData(type).getOrElse(() => {
                    var newData = new SlotData(RxRef.a(0u), getSlotView());
                    newData.slotView.setBlockType(type);
                    newData.amountOfItem.subscribe(dt, newData.slotView.setBlockAmount);
                    blocksOwned.Add(type, newData);
                    setFocusToBlockType(type);
                    return newData;
                });
                // The label updates through the subscription made when the slot was created.
                slotData.amountOfItem.value += amount;
            }

            /// <returns>true if consumed, false if the amount of blocks is not enough</returns>
            public bool consumeBlocks(BlockType type, uint amount) {
                // An unknown type yields false; a short count subtracts nothing. With 5 owned,
                // consuming 7 returns false and 5 remain; consuming 5 returns true and 0 remain,
                // and the type keeps its slot.
                return getSlotData(type).fold(false, slotData => {
                    var consumed = slotData.amountOfItem.value >= amount;
                    if (consumed) slotData.amountOfItem.value -= amount;
                    return consumed;
                });
            }

            /// <summary>
            /// Stays true after the count drops to zero, since entries are never removed;
            /// hasAmountOfBlocks checks the count.
            /// </summary>
            public bool hasBlock(BlockType type) => blocksOwned.ContainsKey(type);

            public bool hasAmountOfBlocks(BlockType type, uint amount) {
                return getSlotData(type).fold(false, a => a.amountOfItem.value >= amount);
            }

            /// <summary>
            /// Releases subscriptions only; slots already created stay in the carousel.
            /// </summary>
            public void Dispose() => dt.Dispose();
        }
    }
}
