/*
 * Concrete carousel type whose items are block inventory slots.
 */
using com.tinylabproductions.TLPLib.Components.ui;

namespace Assets.Code.Blocks {
    public class BlockInventoryCarousel : Carousel<BlockInventorySlot> { }
}
