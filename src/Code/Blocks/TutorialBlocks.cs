/*
 * Limits which blocks may be mined during a tutorial. Each listed scene block is paired with
 * events for its destruction.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  [Serializable]
  public class TutorialBlocks {
    [SerializeField]      bool mineInOrder;
    [SerializeField, NotNull, NonEmpty]
    BlocksWithEvents[] _blocksWithEvents;

    public BlocksWithEvents[] blocksWithEvents => _blocksWithEvents;

    /// <summary>
    /// Entries whose block is gone are skipped. In order mode only the first remaining block
    /// passes: with A destroyed and B, C left, only B. Otherwise any listed block passes. Unlisted
    /// blocks and an empty list give false.
    /// </summary>
    public bool canMineBlock(Block block) {
      foreach (var blocksWithEvent in _blocksWithEvents) {
        var b = blocksWithEvent.blockInScene;
        if (!b) continue;

        if (mineInOrder) return b == block;
        else if (b == block) return true;
      }
      return false;
    }

    [Serializable]
    public class BlocksWithEvents {
      [SerializeField, NotNull]
      Block _blockInScene;

      /// <summary>
      /// Keeps data saved under the earlier field name.
      /// </summary>
      [SerializeField, NotNull, CreateDerived, FormerlySerializedAs("_codeEvents")]
      CodeEvent[] _onBlockDestroyed;

      public Block blockInScene => _blockInScene;
      public CodeEvent[] onBlockDestroyed => _onBlockDestroyed;
    }
  }
}
