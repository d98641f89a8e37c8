/*
 * Abstract car-select screen behaviour; its nested Init holds no data or logic.
 */
using Assets.modules.screen_controller;

namespace Code.Screens.Forwarded {
  public abstract class CarSelectScreenBase : ScreenBehaviour {
    public class Init {}
  }
}
