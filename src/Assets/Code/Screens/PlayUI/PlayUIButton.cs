/*
 * Turns pointer and controller input on several objects into down, up and click events, plus a
 * held flag. A Pointer component on each object and a subscription on each controller button both
 * call down and up. Down is ignored while the button is held or while actions are inactive, and up
 * acts only while held, so a second source cannot double the events.
 */
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// A play UI button, pressed by the pointer on any of its objects or by any of its controller
  /// buttons; a press counts only while partOfActionsActive says so. Letting go clicks it.
  /// </summary>
  public class PlayUIButton {
    readonly Subject<Unit> _onDown = new Subject<Unit>(), _onUp = new Subject<Unit>(), _onClick = new Subject<Unit>();
    readonly IRxRef<bool> _held = RxRef.a(false);
    readonly System.Fn<bool> partOfActionsActive;

    public IObservable<Unit> onDown => _onDown;
    public IObservable<Unit> onUp => _onUp;
    public IObservable<Unit> onClick => _onClick;
    public IRxVal<bool> held => _held;

    public PlayUIButton(
      MonoBehaviour backing, GameObject[] gameObjects, ControllerButton[] controllerButtons,
      System.Fn<bool> partOfActionsActive
    ) {
      this.partOfActionsActive = partOfActionsActive;
      foreach (var go in gameObjects) go.EnsureComponent<Pointer>().button = this;
      foreach (var controllerButton in controllerButtons)
        controllerButton.pressed.subscribe(backing.gameObject, pressed => {
          if (pressed) down();
          else if (up()) _onClick.push(F.unit);
        });
    }

    void down() {
      if (_held.value || !partOfActionsActive()) return;
      _held.value = true;
      _onDown.push(F.unit);
    }

    bool up() {
      if (!_held.value) return false;
      _held.value = false;
      _onUp.push(F.unit);
      return true;
    }

    class Pointer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
      [System.NonSerialized] public PlayUIButton button;

      public void OnPointerDown(PointerEventData eventData) => button.down();
      public void OnPointerUp(PointerEventData eventData) => button.up();
      /// <summary>
      /// Pointer clicks come from the event system. They don't depend on held and check only
      /// whether actions are active.
      /// </summary>
      public void OnPointerClick(PointerEventData eventData) {
        if (button.partOfActionsActive()) button._onClick.push(F.unit);
      }
    }
  }
}
