using System;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Code.Blocks
{
  /// <summary>
  /// Concrete subclass so Unity can serialize the generic option.
  /// </summary>
  [Serializable]
  public class UnityOptionBlockMiningTutorial : UnityOption<BlockMiningTutorial> { }
}
