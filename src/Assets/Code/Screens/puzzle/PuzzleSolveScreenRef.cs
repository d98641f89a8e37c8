/*
 * Serializable scene reference whose scene provides a PuzzleSolveScreenBinding component.
 */
using System;
using com.tinylabproductions.TLPLib.Data;

namespace Assets.Code.Screens.puzzle {
  [Serializable]
  public class PuzzleSolveScreenRef : RuntimeSceneRefWithComponent<PuzzleSolveScreenBinding> {}
}
