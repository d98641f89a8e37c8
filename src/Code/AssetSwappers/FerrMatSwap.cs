/*
 * Swaps the terrain material of the attached Ferr2D path terrain for one that SwapBase picks from
 * the level part's material table under this component's type key.
 */
using System.Collections.Generic;
using Assets.Code;
using UnityEngine;

namespace Code.AssetSwappers {
  [RequireComponent(typeof(Ferr2DT_PathTerrain))]
  public class FerrMatSwap : SwapBase<WorldBindingLevelPart.Ferr2DMatArray, Ferr2DT_TerrainMaterial> {
    protected override IDictionary<string, WorldBindingLevelPart.Ferr2DMatArray> extract(WorldBindingLevelPart lp) => 
      lp.assetSwapFerrMat;
    protected override Ferr2DT_TerrainMaterial[] extract(WorldBindingLevelPart.Ferr2DMatArray arrayStruct) => arrayStruct.array;

    protected override void awake(Ferr2DT_TerrainMaterial element) {
      // Runs once during Awake with the chosen material. The RequireComponent attribute on the
      // class ensures the terrain lookup finds a component.
      GetComponent<Ferr2DT_PathTerrain>().ForceMaterial(element, false, false);
    }

    protected override string typeName => nameof(FerrMatSwap);
  }
}
