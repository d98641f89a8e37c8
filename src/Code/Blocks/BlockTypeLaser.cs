/*
 * Editor-creatable block type asset keeping every override of the undestroyable type unchanged.
 */
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/Block Type Laser")]
  public class BlockTypeLaser : BlockTypeUndestroyable {}
}
