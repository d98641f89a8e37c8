/*
 * A carousel item that shows one block type's sprite and count; type stays None until setBlockType
 * runs, and BlockInventory reads it to turn the carousel's current element into the selected block
 * type.
 */
using com.tinylabproductions.TLPLib.Components.ui;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Blocks {
  public class BlockInventorySlot : MonoBehaviour, ICarouselItem {
    [SerializeField, NotNull] Image blockRepresentation;
    [SerializeField, NotNull] Text blockCountText;

    public void setBlockAmount(uint blockAmount) => blockCountText.text = blockAmount.ToString();
    public void setBlockType(BlockType type) {
      this.type = type.some();
      blockRepresentation.sprite = type.UIRepresentation;
    }

    public Option<BlockType> type { get; private set; } = Option<BlockType>.None;
    GameObject ICarouselItem.gameObject => gameObject;
  }
}
