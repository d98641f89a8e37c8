// Stand-in for the Spine Unity runtime (Spine.Unity): skeleton animation component and inspector attributes.
using System;
using UnityEngine;

namespace Spine.Unity {
  public class SkeletonDataAsset : ScriptableObject {}

  public class SpineEvent : Attribute {}

  public class SkeletonAnimation : MonoBehaviour {
    [field: SerializeField] public string AnimationName { get; set; }
    public float timeScale = 1;
    AnimationState _state;

    public AnimationState state => _state ??= new AnimationState();
  }
}
