/*
 * Sets the sprite of the attached renderer to one that SwapBase picks from the level part's sprite
 * table for this component's type key.
 */
using System.Collections.Generic;
using Assets.Code;
using UnityEngine;

namespace Code.AssetSwappers {
  [RequireComponent(typeof(SpriteRenderer))]
  public class SpriteSwap : SwapBase<WorldBindingLevelPart.SpriteArray, Sprite> {
    protected override IDictionary<string, WorldBindingLevelPart.SpriteArray> extract(WorldBindingLevelPart lp) =>
      lp.assetSwapSprites;
    protected override Sprite[] extract(WorldBindingLevelPart.SpriteArray arrayStruct) => arrayStruct.array;

    protected override void awake(Sprite element) {
      // Replaces whatever sprite the renderer had in the scene.
      GetComponent<SpriteRenderer>().sprite = element;
    }

    protected override string typeName => nameof(SpriteSwap);
  }
}
