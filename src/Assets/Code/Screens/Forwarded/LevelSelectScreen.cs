/*
 * Wraps a serialized level select panel in a screen object: createScreen returns an Init bound to
 * this component, and Init forwards the component's GameObject, its panel and the panel's level
 * button clicks as the level start stream.
 */
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.ScreenElements;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.Data;
using UnityEngine;
using AdvancedInspector;

namespace Assets.Code.Screens.Forwarded {
  [AdvancedInspector(true)]
  public class LevelSelectScreen : ScreenBehaviour {
    [SerializeField] protected LevelSelectPanelBase levelSelectPanel;

    public class Init : DefaultScreen {
      readonly LevelSelectScreen backing;

      /// <summary>
      /// The getter reads the panel on every access rather than caching it.
      /// </summary>
      public virtual Observable<LevelId> levelStart { get => backing.levelSelectPanel.levelButtonClick; }

      public override GameObject gameObject { get => backing.gameObject; }

      public LevelSelectPanelBase levelSelectPanel { get => backing.levelSelectPanel; }

      public Init(LevelSelectScreen backing) : base(ScreensEnum.LevelSelect, null) {
        this.backing = backing;
      }
    }

    /// <summary>
    /// All four arguments go unused; each call builds a new Init around this component.
    /// </summary>
    public virtual Init createScreen(
        IObserver<ScreenEvent> eventStream, WorldModel world, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse
      ) { return new Init(this); }
  }
}
