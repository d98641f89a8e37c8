using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// A grid cell that swallows the moving blocks (liquid, sand) reaching it; tracked while enabled.
  /// </summary>
  public class BlackHole : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    public static readonly ActiveInstanceTracker<BlackHole> instances = new ActiveInstanceTracker<BlackHole>();

    public void OnEnable() => instances.onEnable(this);
    public void OnDisable() => instances.onDisable(this);
  }
}
