/*
 * Serializable scene reference whose scene provides a PuzzleSelectionScreenBinding component.
 */
using System;
using com.tinylabproductions.TLPLib.Data;

namespace Assets.Code.Screens.puzzle {
  [Serializable]
  public class PuzzleSelectionSceneRef : RuntimeSceneRefWithComponent<PuzzleSelectionScreenBinding> {
  }
}
