/*
 * Maps integer grid points to blocks, one block per point, and converts between world positions
 * and grid points using a fixed block width and height. A single instance is published in a static
 * Option. createInstance disposes any existing manager, logging an error, before it publishes the
 * new one. Dispose clears the static only if it still points at this manager. Adding refuses
 * occupied slots and moves the block onto its slot; removing returns the removed block, if there
 * was one.
 */
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Blocks
{
    public class BlockGridManager : IDisposable
    {
        public readonly Vector2 blockDimensions;
        /// <summary>
        /// None until createInstance runs, and again after the published manager is disposed.
        /// </summary>
        public static Option<BlockGridManager> instance { get; private set; } = Option<BlockGridManager>.None;
        public static BlockGridManager createInstance(float blockWidth, float blockHeight) {
            var newManager = new BlockGridManager(blockWidth, blockHeight);
            // Runs at most once, since the Option holds zero or one value; disposing the old
            // manager clears instance before the new one is stored.
            foreach (var blockGridManager in instance) {
                blockGridManager.Dispose();
                reportDoubleInstanceError(newManager, nameof(createInstance));
            }
            instance = newManager.some();
            return newManager;
        }

        private readonly Dictionary<Point2D, Block> blocks = new Dictionary<Point2D, Block>();

        private BlockGridManager(float blockWidth, float blockHeight) {
            blockDimensions = new Vector2(blockWidth, blockHeight);
        }

        public bool isPositionTaken(Point2D point) => blocks.ContainsKey(point);
        public bool isPositionTaken(Vector2 point) => isPositionTaken(worldToGridPos(point));

        public bool addBlockToGrid(Point2D point, Block block) {
            if (!isPositionTaken(point)) {
                blocks[point] = block;
                // Moves the block onto the slot: with width 2 and height 1, point (3,-2) puts it
                // at world (6,-2).
                block.transform.position = gridToWorldPos(point);
                return true;
            }
            return false;
        }

        public Option<Block> getBlock(Point2D point) => blocks.get(point);

        /// <summary>
        /// Looks up first and removes the key only when present; an empty slot returns None and
        /// changes nothing.
        /// </summary>
        public Option<Block> removeBlock(Point2D point) => getBlock(point).tap(_ => blocks.Remove(point));

        public Vector2 gridToWorldPos(Point2D gridPoint) => gridToWorldPos(gridPoint, blockDimensions.x, blockDimensions.y);
        /// <summary>
        /// Rounds to the nearest cell: with width 2, x = 2.9 gives 1.45, so column 1.
        /// </summary>
        public Point2D worldToGridPos(Vector2 vector) => new Point2D(
            Mathf.RoundToInt(vector.x/blockDimensions.x),
            Mathf.RoundToInt(vector.y/blockDimensions.y)
        );
        public static Vector2 gridToWorldPos(Point2D point, float blockWidth, float blockHeight) {
            return new Vector2(point.x*blockWidth, point.y*blockHeight);
        }

        public void Dispose() {
            // Disposing a manager that is no longer published only logs an error and leaves the
            // current instance alone.
            if (instance == this.some()) instance = instance.none;
            else reportDoubleInstanceError(this, nameof(Dispose));
        }

        private static void reportDoubleInstanceError(BlockGridManager manager, string action) {
            Log.d.error(
                $"Two instances of {nameof(BlockGridManager)} exist " +
                $"[ current instance: {instance}, while {action} was called with: {manager} ]"
            );
        }
    }
}
