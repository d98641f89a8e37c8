/*
 * One shared back-click event: the private constructor leaves default_ as its instance.
 */
namespace Assets.modules.screen_controller {
  public class ScreenEventBackClicked : ScreenEvent {
    public static readonly ScreenEventBackClicked default_ = new ScreenEventBackClicked();
    ScreenEventBackClicked() {}
  }
}
