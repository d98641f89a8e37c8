/*
 * Holds the FunTweenManager used for day-cycle transitions and registers itself in a shared static
 * tracker while enabled, so other code can reach the active instance without a direct reference.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks{
  public class DayCycleTransitions : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    [SerializeField, NotNull]
    FunTweenManager _funTweenManager;
    public FunTweenManager funTweenManager => _funTweenManager;

    public static readonly ActiveInstanceTracker<DayCycleTransitions> active
      = new ActiveInstanceTracker<DayCycleTransitions>();

    public void OnEnable() => active.onEnable(this);
    public void OnDisable() => active.onDisable(this);
  }
}
