/*
 * Editor-creatable block type asset whose replaceable property always returns true.
 */
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Replaceable")]
  public class BlockTypeReplaceable : BlockType {
    public override bool replaceable => true;
  }
}
