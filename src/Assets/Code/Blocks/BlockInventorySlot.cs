/*
 * One carousel item that shows a block type's sprite and count and sends the slot's type on each
 * click. The type stays None until setBlockType is called.
 */
using Code.Blocks;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.ui;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Blocks
{
    public class BlockInventorySlot : MonoBehaviour, ICarouselItem
    {
        GameObject ICarouselItem.gameObject => gameObject;
        public Option<BlockType> type { get; private set; } = Option<BlockType>.None;

        [SerializeField, NotNull]
        Image blockRepresentation;

        [SerializeField, NotNull]
        Text blockCountText;

        public void setBlockAmount(uint blockAmount) => blockCountText.text = blockAmount.ToString();

        public void setBlockType(BlockType type) {
            this.type = type.some();
            blockRepresentation.sprite = type.UIRepresentation;
        }

        [SerializeField, NotNull]
        UIClickForwarder clicked;

        IObservable<Option<BlockType>> __clickedOn;
        /// <summary>
        /// Created on first access and reused; the map reads type at click time, so clicking before
        /// setBlockType reports None.
        /// </summary>
        public IObservable<Option<BlockType>> clickedOn => __clickedOn ?? (__clickedOn =
                                                               clicked.onClick.map(_ => type));
    }
}
