/*
 * A Block puts itself into the shared grid manager's grid when enabled and takes itself out when
 * disabled. It logs an error when no manager exists, when the slot is already taken, or when the
 * slot held a different block. Adding waits one frame, but removal runs at once. The world
 * position is rounded to a grid point, and a successful add moves the transform onto that point.
 * Blocks also expose whether they can be mined, their type and an optional block to spawn once
 * mined.
 */
using System;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Blocks
{
    public class Block : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
    {
        private static readonly string noGridManager = $"Can't find instance of {nameof(BlockGridManager)}";

        [SerializeField]
        [AdvancedInspector.Inspect(nameof(canBeMined))]
        UnityOptionBlock spawnAfterBlockIsMined;

        public bool canBeMined => _canBeMined;
        [SerializeField]
        private bool _canBeMined = true;

        /// <summary>
        /// Empty when no follow-up block is set in the serialized optional field.
        /// </summary>
        public Option<Block> nextBlockState => spawnAfterBlockIsMined.value;
        [SerializeField, NotNull]
        private BlockType _blockType;
        public BlockType blockType => _blockType;

        public void OnEnable() {
            // The manager instance is read on the next frame, not during OnEnable; if none exists
            // then, only an error is logged and the block stays off the grid.
            ASync.NextFrame(() => {
                BlockGridManager.instance.voidFold(
                    () => Log.d.error(noGridManager, this),
                    gridManager => {
                        Point2D point = gridManager.worldToGridPos(transform.position);
                        // Returns false and changes nothing when the slot already holds a block;
                        // on success it also moves the transform to the slot's exact world
                        // position.
                        bool success = gridManager.addBlockToGrid(point, this);
                        if (!success) Log.d.error(slotIsAlreadyTaken(point), this);
                    }
                );
            });
        }

        public void OnDisable() {
            // A missing manager is only logged; the foreach below then runs zero times because the
            // Option is empty.
            if (BlockGridManager.instance.isNone) Log.d.error(noGridManager);
            foreach (var bgm in BlockGridManager.instance) {
                // Adding moved the block onto its slot, so this maps back to the same point unless
                // the block has since moved more than about half a block.
                var currentPoint = bgm.worldToGridPos(transform.position);
                bgm.removeBlock(currentPoint).voidFold(
                    () => Log.d.error(cantFindBlockWhileRemoving(currentPoint), this),
                    block => {
                        // removeBlock has already taken out whatever was in the slot, so on a
                        // mismatch the other block is off the grid too.
                        if (block != this) Log.d.error(wrongBlockRemoved(currentPoint, this, block));
                    }
                );
            }
        }

        private static string wrongBlockRemoved(Point2D point, Block currentBlock, Block wrongBlock) {
            return
                $"Tried to remove block:{currentBlock} " +
                $"from grid slot:{point} " +
                $"but found and removed a different block:{wrongBlock}";
        }

        private static string slotIsAlreadyTaken(Point2D point) {
            return $"Trying to add block to grid slot:{point} but the slot is already taken";
        }

        private static string cantFindBlockWhileRemoving(Point2D point) {
            return $"Trying to remove block from grid slot:{point} but no such block can be found";
        }
    }

    [Serializable]
    internal class UnityOptionBlock : UnityOption<Block> { }
}
