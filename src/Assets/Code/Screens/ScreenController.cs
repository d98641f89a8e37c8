using System.Collections.Generic;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.Screens {
  /// <summary>
  /// Shows one screen at a time and remembers the way back. Leaving a screen hides its associated
  /// scene; entering one unhides its scene.
  /// </summary>
  public class ScreenController {
    readonly ILog log;
    readonly List<IUsableScreen<ScreensEnum>> history = new List<IUsableScreen<ScreensEnum>>();
    readonly RxRef<IUsableScreen<ScreensEnum>> _active;
    public IRxVal<IUsableScreen<ScreensEnum>> active => _active;

    public ScreenController(IUsableScreen<ScreensEnum> first, ILog log) {
      this.log = log;
      _active = new RxRef<IUsableScreen<ScreensEnum>>(first);
      enter(first);
    }

    /// <summary>
    /// Going to a screen already on the way back returns to it instead of growing the history.
    /// </summary>
    public void goToNextScreen(IUsableScreen<ScreensEnum> screen) {
      if (screen == _active.value) return;
      var idx = history.IndexOf(screen);
      if (idx >= 0) history.RemoveRange(idx, history.Count - idx);
      else history.Add(_active.value);
      change(screen);
    }

    /// <summary>
    /// The active screen may consume back itself; otherwise the previous screen returns. False
    /// when there is nowhere to go back to.
    /// </summary>
    public bool goBack() {
      if (_active.value.handleBack()) return true;
      if (history.Count == 0) return false;
      var previous = history[history.Count - 1];
      history.RemoveAt(history.Count - 1);
      change(previous);
      return true;
    }

    void change(IUsableScreen<ScreensEnum> screen) {
      var current = _active.value;
      current.disable();
      foreach (var scene in current.associatedScene) scene.hide(log);
      enter(screen);
    }

    void enter(IUsableScreen<ScreensEnum> screen) {
      foreach (var scene in screen.associatedScene) scene.unhide(log);
      screen.onEnter();
      _active.value = screen;
    }
  }
}
