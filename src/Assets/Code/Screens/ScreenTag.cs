/*
 * Byte-backed markers that change navigation when going back or restarting.
 */
namespace Assets.Code.Screens {
  public enum ScreenTag : byte {
    SkipWhenGoingBackFromLottery,
    GoBackToWhenRestarting
  }
}
