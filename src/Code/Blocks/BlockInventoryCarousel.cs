/*
 * Specializes the generic carousel for block inventory slots and exposes a serialized click
 * forwarder for the main item.
 */
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.ui;
using UnityEngine;

namespace Code.Blocks {
  public class BlockInventoryCarousel : Carousel<BlockInventorySlot> {
    [SerializeField] private UIClickForwarder _mainItem;

    public UIClickForwarder mainItem => _mainItem;
  }
}
