/*
 * Shows only the fog blocks whose level range contains the world's completed-level value, and sets
 * the scroll content's width from the visible block.
 */
using System;
using Assets.Code.Models;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  class AdvancedMapFog : MonoBehaviour, IWorldBoundedScreenElement {
    [Serializable]
    internal class FogBlockData {
      public GameObject go;
      public int minLevel, maxLevel, scrollWidth;
    }

    public FogBlockData[] blockDatas;

    public RectTransform scrollContent;

    public void init(WorldModel world) {
      world.levelsCompleted.subscribe(gameObject, level => {
        foreach (var data in blockDatas) {
          // Both bounds are inclusive. If several blocks match, the last one in the array sets the
          // width. If none match, the width is left unchanged.
          var shouldBeVisible = level >= data.minLevel && level <= data.maxLevel;
          if (data.go) data.go.SetActive(shouldBeVisible);

          if (shouldBeVisible) {
            scrollContent.sizeDelta = new Vector2(data.scrollWidth, scrollContent.sizeDelta.y);
          }
        }
      });
    }
  }
}
