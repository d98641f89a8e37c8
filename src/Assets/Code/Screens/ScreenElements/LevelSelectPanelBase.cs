/*
 * Base for level select panels. It holds the buttons a subclass creates and a click stream that
 * subclasses push level ids into. On every enable it rebinds each button to the stored world.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Assets.Code.Extensions;
using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.ScreenElements {
  public abstract class LevelSelectPanelBase : UIBehaviour, IWorldBoundedScreenElement {
    protected readonly List<LevelButton> buttons = new List<LevelButton>();
    protected readonly Subject<LevelId> _levelButtonClick = new Subject<LevelId>();
    WorldModel world;

    public Observable<LevelId> levelButtonClick { get { return _levelButtonClick; } }

    public void init(WorldModel world) {
      this.world = world;
    }

    protected override void OnEnable() { refresh(); }

    protected void refresh() {
      for (var i  = 0; i < buttons.Count; i++) {
        // The button's list index becomes its level id, so buttons must be added in level order
        // starting at zero.
        buttons[i].setWorld(world, new LevelId(i));
      }
    }
  }
}
