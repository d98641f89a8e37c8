/*
 * Outcomes of a level: failed, or finished as lost or won.
 */
namespace Assets.Code.Models {
  public enum LevelCompleteState {
    Failed, FinishedLost, FinishedWon
  }
}
