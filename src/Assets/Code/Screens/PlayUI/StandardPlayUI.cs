using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// The play UI layout: the forward and backward buttons (the controller's right and left) drive
  /// the car, and tilt it the same way, while the level is played. Other layouts add their buttons.
  /// </summary>
  public class StandardPlayUI : MonoBehaviour {
    [SerializeField, NotNull] GameObject forward, backward;

    public class Init : System.IDisposable {
      protected readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Whether the player's actions count: only while the level is played.
      /// </summary>
      protected readonly IRxVal<bool> actionsActive;

      public Init(StandardPlayUI backing, StandardPlayUIParameters parameters) {
        actionsActive = parameters.playState.map(state => state == PlayScreen.PlayState.PLAYING);
        var forward = new PlayUIButton(
          backing, new[] { backing.forward }, new[] { InputController.playerActions.right },
          partOfActionsActive: () => actionsActive.value
        );
        var backward = new PlayUIButton(
          backing, new[] { backing.backward }, new[] { InputController.playerActions.left },
          partOfActionsActive: () => actionsActive.value
        );

        // Forward wins when both are held; in the air forward lifts the nose, backward drops it.
        void update() {
          var mode =
            !actionsActive.value ? BaseCar.DriveMode.Nothing
            : forward.held.value ? BaseCar.DriveMode.AccelerateForward
            : backward.held.value ? BaseCar.DriveMode.AccelerateBackward
            : BaseCar.DriveMode.Nothing;
          parameters.car.setInput(
            mode, mode == BaseCar.DriveMode.AccelerateForward ? 1 : mode == BaseCar.DriveMode.AccelerateBackward ? -1 : 0
          );
        }
        forward.held.subscribe(tracker, _ => update());
        backward.held.subscribe(tracker, _ => update());
        actionsActive.subscribe(tracker, _ => update());
      }

      public void Dispose() => tracker.Dispose();
    }
  }
}
