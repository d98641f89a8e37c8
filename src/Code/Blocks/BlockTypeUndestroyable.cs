/*
 * Editor-creatable block type asset overriding both replaceable and destroyable to return false.
 */
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Undestroyable")]
  public class BlockTypeUndestroyable : BlockType {
    public override bool replaceable => false;

    public override bool destroyable => false;
  }
}
