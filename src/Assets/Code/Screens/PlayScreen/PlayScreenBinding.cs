using Code.Blocks;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayScreen {
  /// <summary>
  /// The play screen in the game scene: shown while playing, the parent of the level's play UI
  /// layout; its camera follows the car at the offset.
  /// </summary>
  public class PlayScreenBinding : MonoBehaviour {
    [NotNull] public Camera gameCamera;
    public Vector3 cameraOffset = new Vector3(0, 2, -10);
    /// <summary>
    /// The block worlds' grid: block size, liquid and sand ticks, crafting table.
    /// </summary>
    public BlockGridManagerParameters blockGridParameters = new BlockGridManagerParameters();
  }
}
