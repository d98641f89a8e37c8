/*
 * Editor-creatable block type asset whose replaceable property always returns false.
 */
using System;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Craftable")]
  public class BlockTypeCraftable : BlockType {
    public override bool replaceable => false;
  }
}
