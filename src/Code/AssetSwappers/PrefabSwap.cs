/*
 * Spawns a copy of a prefab that SwapBase picks from the level part's prefab table, and makes it a
 * child of this object.
 */
using System.Collections.Generic;
using Assets.Code;
using com.tinylabproductions.TLPLib.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Code.AssetSwappers {
  public class PrefabSwap : SwapBase<WorldBindingLevelPart.PrefabArray, GameObject> {
    protected override IDictionary<string, WorldBindingLevelPart.PrefabArray> extract(WorldBindingLevelPart lp) =>
      lp.assetSwapPrefabs;

    protected override GameObject[] extract(WorldBindingLevelPart.PrefabArray arrayStruct) => arrayStruct.array;

    protected override void awake(GameObject element) {
      var go = Object.Instantiate(element);
      var t = go.transform;
      // Passing false makes the clone's current transform values count as local to this parent,
      // instead of keeping its world pose.
      t.SetParent(transform, false);
      t.resetLocalAll();
    }

    protected override string typeName => nameof(PrefabSwap);
  }
}
