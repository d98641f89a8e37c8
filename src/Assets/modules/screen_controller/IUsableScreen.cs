using Assets.Code.Screens;

namespace Assets.modules.screen_controller {
  /// <summary>
  /// A screen the screen controller can enter, leave and ask to handle back.
  /// </summary>
  public interface IUsableScreen : IScreen {
    void onEnter();
    void disable();
    /// <summary>
    /// True when the screen consumed back itself.
    /// </summary>
    bool handleBack();
  }
}
