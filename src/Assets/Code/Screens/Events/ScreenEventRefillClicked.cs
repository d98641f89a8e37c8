using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Events {
  /// <summary>
  /// A fuel refill asked for on the named screen, free, bought or for a rewarded ad.
  /// </summary>
  public class ScreenEventRefillClicked : ScreenEvent {
    public enum Mode { Free, Buy, WatchAd }

    public readonly Mode mode;
    public readonly string analyticsScreenName;

    public ScreenEventRefillClicked(Mode mode, string analyticsScreenName) {
      this.mode = mode;
      this.analyticsScreenName = analyticsScreenName;
    }
  }
}
