namespace Assets.modules.screen_controller {
  /// <summary>
  /// Something a screen asks the screen controller to do.
  /// </summary>
  public abstract class ScreenEvent {}
}
