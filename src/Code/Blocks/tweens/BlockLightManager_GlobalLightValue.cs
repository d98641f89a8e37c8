/*
 * Serializable tweener that animates a BlockLightManager's globalLightValue float. The empty menu
 * path hides it from the Add Component menu.
 */
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tweeners;

namespace Code.Blocks.tweens {
  [UnityEngine.AddComponentMenu("")]
  public class BlockLightManager_GlobalLightValue : SerializedTweener<float, BlockLightManager> {
    /// <summary>
    /// In relative mode the value is added to the current light value, so 0.5 plus 0.2 gives 0.7.
    /// Otherwise it overwrites the current value.
    /// </summary>
    static readonly TweenMutator<float, BlockLightManager> mutator = 
      (value, target, relative) => {
        if (relative) target.globalLightValue += value;
        else target.globalLightValue = value;
      };

    public BlockLightManager_GlobalLightValue()
    : base(
      TweenOps.float_, SerializedTweenerOps.Add.float_, 
      a => a.globalLightValue, 
      mutator, 1
    ) {}
  }
}
