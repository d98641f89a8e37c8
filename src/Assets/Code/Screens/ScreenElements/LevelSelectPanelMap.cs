/*
 * Holds the serialized references for a map-layout level select panel: a template button, a
 * non-empty list of positions and an optional transform. It also has a helper that logs when there
 * are too few button positions.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;
using Assets.Code.Extensions;
using com.tinylabproductions.TLPLib.unity_serialization;
using com.tinylabproductions.TLPLib.validations;

namespace Assets.Code.Screens.ScreenElements {
  public class LevelSelectPanelMap : LevelSelectPanelBase, IWorldBoundedScreenElement {
    [SerializeField, NotNull] LevelButton button;
    [SerializeField, NotNull, NonEmpty]
    List<RectTransform> buttonPositions;
    [SerializeField, NotNull] UnityOptionTransform lastUnlockedLevelMarker;

    private void error() { Log.d.error("Not enough button positions for level select map", this); }
  }
}
