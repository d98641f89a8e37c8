/*
 * Level asset extending the base level with day-cycle bindings, an optional mining tutorial and
 * optional items to collect.
 */
using System;
using Code.Blocks;
using com.tinylabproductions.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class MinecraftLevel : Assets.Code.Level {
    [SerializeField, NotNull]
    DayCycleBindings _dayCycleBindings;
    public DayCycleBindings dayCycleBindings => _dayCycleBindings;

    [SerializeField]
    UnityOptionBlockMiningTutorial _miningTutorial;
    public UnityOptionBlockMiningTutorial miningTutorial => _miningTutorial;

    /// <summary>
    /// Concrete non-generic subclass so Unity can serialize the optional field.
    /// </summary>
    [Serializable]
    public class UnityOptionItemsToCollect : UnityOption<Code.Blocks.ItemsToCollect> { }

    [SerializeField]
    UnityOptionItemsToCollect _itemsToCollect;

    public UnityOptionItemsToCollect itemsToCollect => _itemsToCollect;
  }
}
