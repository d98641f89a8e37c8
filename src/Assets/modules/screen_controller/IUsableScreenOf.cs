/*
 * Combines IUsableScreen with IScreen<A>, as DefaultScreen does with ScreensEnum.
 */
using Assets.Code.Screens;

namespace Assets.modules.screen_controller {
  public interface IUsableScreen<A> : IUsableScreen, IScreen<A> {}
}
