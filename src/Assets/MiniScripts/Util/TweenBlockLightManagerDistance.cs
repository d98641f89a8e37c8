/*
 * Tween adapter for a BlockLightManager's lightDistance: SetOriginalValue reads the current
 * distance, and SetValue writes a new one and returns originalValue.
 */
using Assets.Code.Architecture.TweenModule.Runtime;
using Assets.Code.Blocks;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  [RequireComponent(typeof(BlockLightManager))]
  class TweenBlockLightManagerDistance : TweenFloatBase<BlockLightManager> {
    public override float SetValue(float value = 0) {
      component.lightDistance = value;
      return originalValue;
    }

    public override float SetOriginalValue() {
      return component.lightDistance;
    }
  }
}
