// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.Components.Controller): game controller buttons.
using com.tinylabproductions.TLPLib.Reactive;

namespace com.tinylabproductions.TLPGame.Components.Controller {
  public static class InputController {
    public static readonly PlayerActions playerActions = new PlayerActions();
  }

  public class PlayerActions {
    public readonly ControllerButton x = new ControllerButton(), y = new ControllerButton(),
      right = new ControllerButton(), left = new ControllerButton();
  }

  public class ControllerButton {
    readonly RxRef<bool> _pressed = new RxRef<bool>(false);
    public IRxVal<bool> pressed => _pressed;
    // Host-only: the player holds or lets go of the button.
    public void set(bool down) => _pressed.value = down;
  }
}
