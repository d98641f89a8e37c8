/*
 * A level select screen in which a level click opens an info panel before the level starts, plus a
 * gas refill panel. Clicking a level the world allows records it and shows the info panel. That
 * panel's play button hides the panels and pushes the recorded level on levelStart. The refill
 * panel's buttons become refill events that carry a mode and are pushed to the shared event
 * stream. All subscriptions and the scrolling helper sit in one tracker, which Dispose releases.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using JetBrains.Annotations;
using UnityEngine;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using AdvancedInspector;

namespace Assets.Code.Screens.Forwarded {
  [AdvancedInspector(serialize: true)]
  public class LevelSelectScreenAdvanced : LevelSelectScreen {
    [SerializeField, NotNull] LevelInfoPanelBinding levelInfoPanel;
    [SerializeField, NotNull] GasRefillPanelBinding gasRefillPanel;
    [SerializeField, NotNull] GameObject refillButton;
    [SerializeField, NotNull] ControllerScrollingGameObject controllerScrolling;

    public override LevelSelectScreen.Init createScreen(
      IObserver<ScreenEvent> eventStream, WorldModel world, Camera canvasCamera, IRxVal<ScreenPosition> mouse
    ) => new Init(this, eventStream, world, canvasCamera, mouse);

    public class Init : LevelSelectScreen.Init, System.IDisposable {
      readonly LevelSelectScreenAdvanced backing;
      readonly WorldModel world;
      readonly Subject<LevelId> advancedPlayClick = new Subject<LevelId>();
      readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Set by showLevelInfoPanel; until a level is shown it holds the type's default value.
      /// </summary>
      LevelId selectedLevelId;
      readonly ControllerScrollingGameObject.Init controllerScrolling;

      /// <summary>
      /// Only the info panel's play button feeds levelStart, so clicking a level button alone never
      /// starts a level.
      /// </summary>
      public override Observable<LevelId> levelStart => advancedPlayClick;

      LevelInfoPanelBinding levelInfoPanel => backing.levelInfoPanel;
      GasRefillPanelBinding gasRefillPanel => backing.gasRefillPanel;

      public void Dispose() => tracker.Dispose();

      public Init(
        LevelSelectScreenAdvanced backing, IObserver<ScreenEvent> eventStream, WorldModel world, 
        Camera canvasCamera, IRxVal<ScreenPosition> mouse
      ) : base(backing) {
        this.backing = backing;
        this.world = world;
        controllerScrolling = new ControllerScrollingGameObject.Init(
          backing.controllerScrolling, canvasCamera, mouse, Option<UnityEngine.UI.CustomScrollRect>.None
        );
        tracker.track(controllerScrolling);

        // Both panels start hidden, so handleBack finds nothing open until one is shown.
        hidePanels();
        levelInfoPanel.playButton.uiClick().subscribe(tracker, _ => {
          hidePanels();
          advancedPlayClick.push(selectedLevelId);
        });
        backing.levelSelectPanel.levelButtonClick.subscribe(tracker, levelId => {
          // Levels the world refuses are ignored, so the info panel never opens for them.
          if (world.canPlayLevel(levelId)) showLevelInfoPanel(levelId);
        });

        levelInfoPanel.closeButton.uiClick().join(gasRefillPanel.closeButton.uiClick())
            .subscribe(tracker, _ => hidePanels());
        // The three refill buttons are merged into one stream of modes, so a single subscription
        // builds and pushes every refill event.
        ObservableOps.joinAll(new [] {
          gasRefillPanel.freeRefill.uiClick().map(_ => ScreenEventRefillClicked.Mode.Free),
          gasRefillPanel.buyRefill.uiClick().map(_ => ScreenEventRefillClicked.Mode.Buy),
          gasRefillPanel.watchVideo.uiClick().map(_ => ScreenEventRefillClicked.Mode.WatchAd)
        }).subscribe(tracker, mode => eventStream.push(
          new ScreenEventRefillClicked(mode, analyticsScreenName: this.analyticsScreenName())
        ));
        backing.refillButton.uiClick().subscribe(tracker, _ => showRefillPanel());
      }

      public override void onEnter() {
        base.onEnter();
        hidePanels();
        controllerScrolling.setEnabled(true);
      }

      public override void disable() {
        // Scrolling is turned off before the base disable, the reverse of the order in onEnter.
        controllerScrolling.setEnabled(false);
        base.disable();
      }

      /// <summary>
      /// Returns true when it closed an open panel, which consumes the back press; false leaves the
      /// press to the caller.
      /// </summary>
      public override bool handleBack() {
        if (levelInfoPanel.gameObject.activeSelf || gasRefillPanel.gameObject.activeSelf) {
          hidePanels();
          return true;
        }
        return false;
      }

      void hidePanels() {
        levelInfoPanel.gameObject.SetActive(false);
        hideRefillPanel();
      }

      public void showLevelInfoPanel(LevelId levelId) {
        // Hiding first keeps at most one panel open at a time.
        hidePanels();
        selectedLevelId = levelId;
        levelInfoPanel.gameObject.SetActive(true);
        levelInfoPanel.setLevel(levelId, world);
      }

      public void showRefillPanel() {
        hidePanels();
        gasRefillPanel.show();
      }
      public void hideRefillPanel() => gasRefillPanel.hide();
    }
  }
}
