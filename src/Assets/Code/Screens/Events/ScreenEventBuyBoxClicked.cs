/*
 * A screen event that carries no data, used through one shared instance.
 */
using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Events {
  public class ScreenEventBuyBoxClicked : ScreenEvent {
    public static readonly ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();
    ScreenEventBuyBoxClicked() {}
  }
}
