/*
 * Sets up the pony variant of the screen flow. The pony customize screen is handed to the shared
 * setup, and its play button leads to world select. Start opens the pony screen, world select
 * opens level select, and no car skin is preselected. Car clicks are forwarded to selectACar once
 * the car select screen is ready.
 */
using Assets.Code.GameModules;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPGame.Components.MouseCursor;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.Utilities;
using com.tinylabproductions.TLPGame.user_consent;
using Assets.Code.Screens.Forwarded;
using Screens.ScreenController;
using Screens.ScreenController.Back_button_handling;
using Screens.ScreenController.Remote_push;
using UnityEngine;
using Assets.Code.Screens.PonyCustomizeScreen;
using Assets.modules.screen_controller;

namespace Assets.Code.Init {
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyScreen;

    /// <summary>
    /// The pony screen reaches the base wrapped by F.lazyLift as an IScreen, and is also kept in
    /// the field for the overrides below.
    /// </summary>
    public ScreensInitPartPony(ScreensInitPartArgs baseArgs, PonyCustomizeScreen.Init ponyScreen) : base(baseArgs, F.lazyLift<IScreen<ScreensEnum>>(ponyScreen)) {
      this.ponyScreen = ponyScreen;
      // The subscription is tied to the pony screen's gameObject.
      ponyScreen.play.onClick.subscribe(ponyScreen.gameObject, _ => sc.goToNextScreen(screens.worldSelect.strict));
    }

    public override void init(
      Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens, Promise<Fn<CurrentScreenInfo>> screenDataP, ITiming timing,
      IRxVal<bool> subscribedToValsaViaKids, IRxRef<float> cameraBackgroundScale, DataCollectionConsent lawSet
    ) {
      base.init(
        canvasCamera, controllerMouseCursor, cmcInScreens, screenDataP, timing,
        subscribedToValsaViaKids, cameraBackgroundScale, lawSet
      );
      
      // The car select screen arrives asynchronously, so click wiring waits for it to complete.
      screens.carSelect.onComplete(screen => {
        screen
          .flatMap(a => a.carClick)
          .subscribe(tracker, selectACar);
      });
    }

    protected override IUsableScreen<ScreensEnum> onStartClickChangeScreen => ponyScreen;
    protected override IUsableScreen<ScreensEnum> onWorldSelectClickChangeScreen => screens.levelSelect.strict.value;
    /// <summary>
    /// This is always none, so no car skin starts out selected.
    /// </summary>
    protected override Option<CarsSkinModel> selectedCarModel => F.none<CarsSkinModel>();
  }
}
