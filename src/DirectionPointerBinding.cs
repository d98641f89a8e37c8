/*
 * Fades a pointer by setting the alpha of each listed renderer's material colour, keeping RGB, and
 * exposes a tag-prefab reference type for it.
 */
using System;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

public class DirectionPointerBinding : MonoBehaviour {
  [SerializeField, NotNull, NonEmpty]
  Renderer[] pointerRenderers;

  public void setAlpha(float a) {
    foreach (var r in pointerRenderers) {
      // Reading material gives each renderer its own material instance, so other objects using the
      // shared material keep their alpha.
      r.material.color = r.material.color.withAlpha(a);
    }
  }

  [Serializable] public class DirectionPointerBindingPrefab : TagPrefab<DirectionPointerBinding> { }
}
