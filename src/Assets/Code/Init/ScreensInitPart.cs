/*
 * Builds the menu flow on top of Main's models. The constructor creates the dialog pool, every
 * screen's Init, and the screen controller, with world select as its first screen. It then
 * subscribes button clicks and model changes to navigation, purchases and rewards. Level select
 * screens are made on demand, one per world, and cached. Screens talk back through the shared
 * screenEvents subject, which onScreenEvent turns into navigation, box purchases and fuel refills.
 * Purchases all go through buy, which runs its follow-up only when the payment reports true.
 */
using System.Collections.Generic;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPGame.tlpiab;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Creates every menu screen from its backing component in the scene, the screen controller
  /// that shows them, and wires what their events do.
  /// </summary>
  public class ScreensInitPart {
    /// <summary>
    /// Creates the mini games world button in the given parent; no mini games exist here.
    /// </summary>
    public delegate Tpl<WorldButton, IObservable<Unit>> CreateMiniGamesWorldFn(Transform parent);

    /// <summary>
    /// Main supplies the models, purchase states and scene components that every screen here reads.
    /// </summary>
    readonly Main main;
    public readonly ScreenController sc;
    /// <summary>
    /// The buy box, daily rewards and level select screens push their events here. The subscription
    /// to it is made at the end of the constructor.
    /// </summary>
    public readonly Subject<ScreenEvent> screenEvents = new Subject<ScreenEvent>();
    public readonly DialogFactory dialogs;
    public readonly WorldSelectScreen.Init worldSelect;
    public readonly WorldUnlockScreen.Init worldUnlock;
    public readonly NoAdsScreen.Init noAds;
    public readonly BuyBoxScreen.Init buyBox;
    /// <summary>
    /// The daily rewards screen is built only on its first strict access, and it starts disabled.
    /// </summary>
    public readonly LazyVal<DailyRewards.Init> dailyRewards;
    /// <summary>
    /// One level select per world, built the first time that world is opened and then reused.
    /// </summary>
    readonly Dictionary<WorldModel, LevelSelectScreen.Init> levelSelects = new Dictionary<WorldModel, LevelSelectScreen.Init>();
    /// <summary>
    /// The world last clicked on world select. The unlock screen's price text and buy buttons act
    /// on it.
    /// </summary>
    readonly RxRef<WorldModel> selectedWorld;
    /// <summary>
    /// The last level started; the play session is not part of the menus.
    /// </summary>
    public readonly RxRef<Option<Tpl<WorldModel, LevelId>>> startedLevel =
      new RxRef<Option<Tpl<WorldModel, LevelId>>>(F.none<Tpl<WorldModel, LevelId>>());

    public ScreensInitPart(Main main) {
      this.main = main;
      var go = main.gameObject;
      dialogs = new DialogFactory(new ModalDialog.Pool(main.dialogPrefab, main.dialogParent));
      // Main.worlds must hold at least one world, or this index throws.
      selectedWorld = new RxRef<WorldModel>(main.worlds[0]);

      worldSelect = new WorldSelectScreen.Init(
        main.worldSelectScreen, main.worlds, main.canvasCamera, main.mouse,
        F.none<CreateMiniGamesWorldFn>(), new Cars.Customizable.CarMaterialFactory()
      );
      worldUnlock = new WorldUnlockScreen.Init(main.worldUnlockScreen, main.adsF, main.analytics, selectedWorld);
      noAds = new NoAdsScreen.Init(main.noAdsScreen);
      buyBox = new BuyBoxScreen.Init(main.buyBoxScreen, main.boxPrice, screenEvents);
      dailyRewards = F.lazy(() => {
        var screen = new DailyRewards.Init(main.dailyRewardsScreen, main.dailyRewards, screenEvents, giveDailyReward);
        screen.disable();
        return screen;
      });
      IUsableScreen<ScreensEnum>[] others = { worldUnlock, noAds, buyBox };
      // These screens start hidden. The controller opens with world select.
      foreach (var screen in others) screen.disable();
      sc = new ScreenController(worldSelect, Log.d);

      worldSelect.worldClick.subscribe(go, world => {
        selectedWorld.value = world;
        // An unlocked world opens its level select; a locked one opens the unlock screen for the
        // world just selected.
        if (world.unlocked.value) sc.goToNextScreen(levelSelectFor(world));
        else sc.goToNextScreen(worldUnlock);
      });
      worldSelect.buyAllContent.onClick.subscribe(go, _ => buy(main.allContentIAP, unlockAll));
      main.noAdsButton.uiClick().subscribe(go, _ => screenEvents.push(new ScreenEventChangeToScreen(noAds)));
      main.dailyRewardsButton.uiClick().subscribe(go, _ =>
        screenEvents.push(new ScreenEventChangeToScreen(dailyRewards.strict.updateForChangeScreen(sc.active.value))));
      main.buyBoxButton.uiClick().subscribe(go, _ => {
        sc.goToNextScreen(buyBox);
        // The animation starts from the buy box button. The flag tells whether any free boxes are
        // left.
        buyBox.showAnimated(main.buyBoxButton.transform, main.freeBoxes.value > 0);
      });

      // The coin price shown on the unlock screen follows each change of the selected world.
      selectedWorld.subscribe(go, world => worldUnlock.coinPrice.text = world.data.coinPrice.ToString());
      worldUnlock.setAllContentPrice(main.allContentIAP);
      worldUnlock.buyWithCoins.onClick.subscribe(go, _ => {
        // When the balance is short, no coins are taken and only the not enough coins info is
        // shown.
        if (main.coins.trySpend(selectedWorld.value.data.coinPrice)) unlockSelectedWorld();
        else BuyBoxScreen.notEnoughCoinsInfo(dialogs);
      });
      worldUnlock.buyOneItem.onClick.subscribe(go, _ => {
        // The foreach over the option runs only for worlds with a product id. Others have nothing
        // to buy here.
        foreach (var iap in selectedWorld.value.purchaseInfoOpt) buy(iap, unlockSelectedWorld);
      });
      worldUnlock.buyAllContent.onClick.subscribe(go, _ => buy(main.allContentIAP, unlockAll));
      // A watched rewarded video unlocks the selected world without coins or payment.
      worldUnlock.watchedIncentivized.subscribe(go, _ => unlockSelectedWorld());

      noAds.setItemPrice(main.noAdsIAP);
      noAds.setAllContentPrice(main.allContentIAP);
      // There is nothing to do after the payment here. The paid subscription below turns the
      // no-ads offers off.
      noAds.buyOneItem.onClick.subscribe(go, _ => buy(main.noAdsIAP, () => {}));
      noAds.buyAllContent.onClick.subscribe(go, _ => buy(main.allContentIAP, unlockAll));
      // Any true value of the no-ads paid state hides the no-ads offers, whatever set it.
      main.noAdsIAP.paid.subscribe(go, paid => { if (paid) disableNoAds(); });

      screenEvents.subscribe(go, onScreenEvent);
    }

    /// <summary>
    /// The level select of a world, created the first time the world opens: its world-bounded and
    /// advanced elements are initialised, and a click on a playable level starts it (on advanced
    /// worlds for one fuel, else the refill panel opens).
    /// </summary>
    LevelSelectScreen.Init levelSelectFor(WorldModel world) {
      // A second visit to a world returns its cached screen instead of instantiating the prefab
      // again.
      if (levelSelects.TryGetValue(world, out var existing)) return existing;
      var backing = Object.Instantiate(world.data.levelSelect, main.screensParent, false);
      // For example, a world named Desert gets a level select object named "Desert-levels".
      backing.name = $"{world.name}-levels";
      // Passing true includes inactive children, so elements that start hidden are set up too.
      foreach (var element in backing.GetComponentsInChildren<IWorldBoundedScreenElement>(true)) element.init(world);
      foreach (var element in backing.GetComponentsInChildren<IAdvancedScreenElement>(true)) element.initAdvanced(main.fuel);
      var screen = backing.createScreen(screenEvents, world, main.canvasCamera, main.mouse);
      screen.disable();
      screen.levelStart.subscribe(backing.gameObject, levelId => {
        // A click on a locked level is ignored.
        if (!world.canPlayLevel(levelId)) return;
        // Only advanced level selects cost fuel. With no fuel left, the refill panel opens and the
        // level does not start; otherwise one fuel is already spent by the time startLevel runs.
        if (screen is LevelSelectScreenAdvanced.Init advanced && !main.fuel.trySpendFuel()) advanced.showRefillPanel();
        else startLevel(world, levelId);
      });
      // The screen is cached only after its level start handling is wired.
      levelSelects.Add(world, screen);
      return screen;
    }

    /// <summary>
    /// The level start from level select opens the play session; its end saves the world's progress
    /// and the coins won, and returns to level select.
    /// </summary>
    public void startLevel(WorldModel world, LevelId levelId) {
      startedLevel.value = F.some(F.t(world, levelId));
      // The level prefab is picked by the zero-based level id from the world's level list.
      var play = new PlayScreen(main.playScreen, world.data.levels[levelId.id], new LevelParams(world, levelId));
      play.completed.subscribe(play.level.gameObject, data => {
        // Only a win marks the level completed and stores its stars. The coins from
        // PlayScreen.coins are added whether the run was won or not.
        if (data.commonData.levelWon) world.completeLevel(levelId, data.achievementStars);
        main.coins.add(PlayScreen.coins(data));
        // Going back from the play screen returns to the level select that started it.
        sc.goBack();
      });
      sc.goToNextScreen(play);
    }

    /// <summary>
    /// Back closes the newest open dialog first, then goes to the previous screen.
    /// </summary>
    public bool back() {
      // The pool adds dialogs to this list in the order they open, so the last entry is the
      // newest.
      var open = dialogs.pool.open;
      if (open.Count > 0) {
        open[open.Count - 1].close();
        return true;
      }
      // With no dialog open, the result is whether the screen controller could go back.
      return sc.goBack();
    }

    void onScreenEvent(ScreenEvent e) {
      switch (e) {
        // A back click from a screen follows the same path as the back key: dialogs first, then
        // screens.
        case ScreenEventBackClicked _: back(); break;
        case ScreenEventChangeToScreen change: sc.goToNextScreen(change.screen); break;
        case ScreenEventBuyBoxClicked _: buyBoxWithCoins(); break;
        // Events of any other type are ignored.
        case ScreenEventRefillClicked refill: onRefill(refill); break;
      }
    }

    void onRefill(ScreenEventRefillClicked e) {
      switch (e.mode) {
        case ScreenEventRefillClicked.Mode.Free: main.fuel.refill(); break;
        case ScreenEventRefillClicked.Mode.Buy: buy(main.fuelIAP, main.fuel.refill); break;
        case ScreenEventRefillClicked.Mode.WatchAd:
          // A refill happens only when the ads future has a value, showRewarded yields a result,
          // and that result reports the video as watched.
          foreach (var ads in main.adsF.value)
          foreach (var result in ads.showRewarded(e.analyticsScreenName))
            result.videoWatched.onComplete(watched => { if (watched) main.fuel.refill(); });
          break;
      }
    }

    /// <summary>
    /// A free box is used first; otherwise the box costs its price in coins.
    /// </summary>
    void buyBoxWithCoins() {
      // When a free box is used, no coins are spent. In both paid and free cases the box count
      // goes up by one.
      if (main.freeBoxes.value > 0) main.freeBoxes.value--;
      else if (!main.coins.trySpend(main.boxPrice)) {
        // Without enough coins, no box is added. Choosing yes in the dialog starts the coins pack
        // purchase.
        BuyBoxScreen.notEnoughCoinsDialog(dialogs).onComplete(yes => { if (yes) buyCoins(); });
        return;
      }
      main.boxes.value++;
    }

    /// <summary>
    /// A paid coins pack adds Main.coinsPackSize coins, 1000 by default.
    /// </summary>
    public void buyCoins() => buy(main.coinsIAP, () => main.coins.add(main.coinsPackSize));

    /// <summary>
    /// A reward is either coins, added to the balance, or boxes, added to the free boxes that
    /// buyBoxWithCoins uses before coins.
    /// </summary>
    void giveDailyReward(DailyRewardsModel.DailyReward reward) =>
      reward.reward.voidFold(coins => main.coins.add(coins.amount), box => main.freeBoxes.value += (uint) box.amount);

    /// <summary>
    /// A purchase that fails or reports false runs nothing.
    /// </summary>
    void buy(IAPState iap, System.Action onPaid) =>
      iap.buy().onComplete(paid => { if (paid) onPaid(); });

    void unlockSelectedWorld() {
      var world = selectedWorld.value;
      world.unlock();
      // The unlock screen is left first, so the world's level select is opened from the screen
      // before it.
      sc.goBack();
      sc.goToNextScreen(levelSelectFor(world));
    }

    void unlockAll() {
      foreach (var world in main.worlds) world.unlock();
      disableNoAds();
      // If the unlock screen is showing, the selected world, now unlocked, moves on to its level
      // select.
      if (sc.active.value == worldUnlock) unlockSelectedWorld();
    }

    /// <summary>
    /// Hides the no-ads offers on world select, the unlock screen and the no-ads screen.
    /// </summary>
    void disableNoAds() {
      worldSelect.disableNoAds();
      worldUnlock.disableNoAds();
      noAds.disableNoAds();
    }
  }
}
