/*
 * Holds serialized tutorial data: events exposed as beforePlacing, and target places, each with
 * events for when a block lands there. After a placement, the caller passes the grid position.
 * Every matching place fires its events, and once every target place is taken, a reactive flag
 * becomes true. The wrapper class lets an optional tutorial be serialized as a field.
 */
using System;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.unity_serialization;
using com.tinylabproductions.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using AdvancedInspector;

namespace Code.Blocks
{
  [Serializable]
  public class UnityOptionBlockPlacingTutorial : UnityOption<BlockPlacingTutorial> { }

  [Serializable]
  public class BlockPlacingTutorial {
    [NotNull, SerializeField, CreateDerived] private CodeEvent[] _beforePlacing;
    [NonEmpty, NotNull, SerializeField] private PlaceWithEvents[] _placesWithEvents;

    [Serializable]
    public class PlaceWithEvents
    {
      [NotNull, SerializeField] private Transform _blockPlace;
      [NotNull, SerializeField, CreateDerived] private CodeEvent[] _whenBlockPlaced;

      public Transform blockPlace => _blockPlace;
      public CodeEvent[] whenBlockPlaced => _whenBlockPlaced;
    }

    private readonly IRxRef<bool> _allBlocksPlacedRx = RxRef.a(false);
    public IRxVal<bool> allBlocksPlacedRx => _allBlocksPlacedRx;


    public void invokeEventsOnBlock(Point2D pos, BlockGridManager blockGridManager)
    {
      foreach (PlaceWithEvents item in _placesWithEvents)
      {
        // Targets are stored as transforms and converted to grid cells on each call, so several
        // places in one cell all fire.
        if (pos == blockGridManager.worldToGridPos(item.blockPlace.position)) item.whenBlockPlaced.invoke();
      }
      // Only ever sets true; nothing in this class resets it.
      if (allBlocksPlaced(blockGridManager)) _allBlocksPlacedRx.value = true;
    }


    private bool allBlocksPlaced(BlockGridManager blockGridManager)
    {
      foreach (PlaceWithEvents item in _placesWithEvents)
      {
        Point2D gridPoint = blockGridManager.worldToGridPos(item.blockPlace.position);
        if (!blockGridManager.isPositionTaken(gridPoint)) return false;
      }
      return true;
    }

    public CodeEvent[] beforePlacing => _beforePlacing;

    public PlaceWithEvents[] placesWithEvents => _placesWithEvents;
  }
}
