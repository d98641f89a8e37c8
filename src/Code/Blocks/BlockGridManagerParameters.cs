/*
 * Holds grid settings that Unity serializes and turns them into the argument object for the block
 * grid manager, defaulting any instance tracker the caller omits to that type's shared tracker.
 */
using System;
using com.tinylabproductions.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  [Serializable]
  public class BlockGridManagerParameters {
    [SerializeField] float            _blockWidth = 5f;
    [SerializeField] float            _blockHeight = 5f;
    /// <summary>
    /// Tick intervals in seconds; with the defaults, liquid at 0.1 ticks twice as often as sand at
    /// 0.2.
    /// </summary>
    [SerializeField] float            _liquidMoveTickSeconds = 0.1f;
    [SerializeField] float            _sandMoveTickSeconds = 0.2f;
    [SerializeField, NotNull] BlocksCraftingTable _craftingTable;

    /// <summary>
    /// Each null tracker falls back to the static instances of Block, BlackHole or BlockStream.
    /// </summary>
    public BlockGridManager.BlockGridManagerArgs args(
      CreatureSpawner[] creatureSpawners,
      ActiveInstanceTracker<Block>? blockInstances = null,
      ActiveInstanceTracker<BlackHole>? blackholeInstances = null,
      ActiveInstanceTracker<BlockStream>? blockStreamInstances = null
    ) => new BlockGridManager.BlockGridManagerArgs(
      _blockWidth,
      _blockHeight,
      _liquidMoveTickSeconds,
      _sandMoveTickSeconds,
      creatureSpawners,
      blockInstances ?? Block.instances,
      blackholeInstances ?? BlackHole.instances,
      blockStreamInstances ?? BlockStream.instances
    );

    public BlocksCraftingTable craftingTable => _craftingTable;
  }
}
