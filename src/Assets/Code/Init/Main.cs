/*
 * Sets up the game when the scene loads and drives the per-frame checks. Awake builds the models
 * first: the worlds, coins, fuel, daily rewards, boxes and purchase states. It then hands itself
 * to ScreensInitPart, which reads those fields, so the order of Awake matters. After that it wires
 * the coins view, the data collection toggle and the world select scene, and registers the daily
 * rewards console commands. Update advances fuel refills on every frame and passes the back key to
 * the screens.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.Unlock;
using com.tinylabproductions.TLPGame.AdNetworks;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPGame.tlpiab;
using com.tinylabproductions.TLPLib.Components.DebugConsole;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The game scene's root. On Awake it creates the models (worlds, coins, fuel, daily rewards),
  /// the analytics, ads and billing, the menu screens through <see cref="ScreensInitPart"/>, and the
  /// debug console commands. Progress lives in prefs, so a new Main reads it back.
  /// </summary>
  public class Main : MonoBehaviour, IMB_Awake, IMB_Update {
    public WorldData[] worldDatas;
    /// <summary>
    /// startingCoins is only the default for the coins pref. A player who already has a saved
    /// balance keeps it. fuelRefillMinutes becomes the fuel refill interval.
    /// </summary>
    public int startingCoins = 500, boxPrice = 300, coinsPackSize = 1000, maxFuel = 5, fuelRefillMinutes = 10;
    public Camera canvasCamera;
    public PlayScreenBinding playScreen;
    public Transform screensParent, dialogParent;
    public ModalDialog dialogPrefab;
    public WorldSelectScreen worldSelectScreen;
    public WorldUnlockScreen worldUnlockScreen;
    public NoAdsScreen noAdsScreen;
    public BuyBoxScreen buyBoxScreen;
    public DailyRewards dailyRewardsScreen;
    public GameCoinsView coinsView;
    public DataCollectionToggle dataCollectionToggle;
    public GameObject noAdsButton, dailyRewardsButton, buyBoxButton;
    /// <summary>
    /// A scene shown with world select only; hidden while another screen is up.
    /// </summary>
    public string worldSelectScene;
    public GreedyGamePromotion promotion;
    public string countryCode;
    public bool inAppPurchasesEnabled = true;

    public TLPAnalytics analytics;
    public Future<TLPAds> adsF;
    public IAPState noAdsIAP, allContentIAP, coinsIAP, fuelIAP;
    public ImmutableArray<WorldModel> worlds;
    public CoinsBalance coins;
    public AdvancedGameModel fuel;
    public DailyRewardsModel dailyRewards;
    public PrefVal<uint> boxes, freeBoxes;
    /// <summary>
    /// The pointer position starts at (0, 0). It is shared with the world select and level select
    /// screens built in ScreensInitPart.
    /// </summary>
    public readonly RxRef<ScreenPosition> mouse = new RxRef<ScreenPosition>(new ScreenPosition(0, 0));
    public Option<GreedyGamePromotion.Init> promotionInit;
    public DConsoleRegistrar console;
    public ScreensInitPart screens;
    public GameCoinsView.Init coinsViewInit;

    public void Awake() {
      analytics = new TLPAnalytics();
      // Ads are created at once, so the future is already completed. Rewarded refills read it with
      // adsF.value.
      adsF = Future.successful(new TLPAds());
      noAdsIAP = new IAPState("no-ads");
      allContentIAP = new IAPState("all-content");
      coinsIAP = new IAPState("coins-pack");
      fuelIAP = new IAPState("fuel-refill");
      // A world gets its own purchase state only when its productId is non-empty; otherwise its
      // purchaseInfoOpt is none and it has no buy-one-item purchase.
      worlds = worldDatas.Select(d =>
        new WorldModel(d, string.IsNullOrEmpty(d.productId) ? F.none<IAPState>() : F.some(new IAPState(d.productId)))
      ).ToImmutableArray();
      coins = new CoinsBalance((uint) startingCoins);
      fuel = new AdvancedGameModel(maxFuel, TimeSpan.FromMinutes(fuelRefillMinutes));
      dailyRewards = new DailyRewardsModel(analytics);
      boxes = PrefVal.player.uinteger("boxes", 0u);
      freeBoxes = PrefVal.player.uinteger("free-boxes", 0u);
      // Without a promotion component there is no promotion init at all.
      promotionInit = promotion ? promotion.initFor(countryCode) : F.none<GreedyGamePromotion.Init>();

      // This must run after the models above. The ScreensInitPart constructor reads main.worlds,
      // adsF, analytics, boxPrice and the purchase states, and level select creation later reads
      // fuel.
      screens = new ScreensInitPart(this);
      coinsViewInit = new GameCoinsView.Init(coinsView, coins.coins, new RxRef<bool>(inAppPurchasesEnabled));
      // The coins view's buy button goes through the same coins pack purchase as the rest of the
      // menus.
      coinsViewInit.onBuyCoinsClicked.subscribe(gameObject, _ => screens.buyCoins());
      // F.lazy postpones reading screens.dialogs until the toggle needs it.
      new DataCollectionToggle.Init(dataCollectionToggle, F.lazy(() => screens.dialogs));
      // With an empty scene name, world select keeps no associated scene.
      if (!string.IsNullOrEmpty(worldSelectScene))
        screens.worldSelect.associatedScene = F.some<IScreenAssociatedScene>(
          new ScreenAssociatedScene(new RuntimeSceneRef(worldSelectScene)));

      console = DConsole.instance.registrarFor("Daily rewards");
      // The daily rewards screen is handed over as the lazy value, together with the screen
      // controller, for the console commands to use.
      dailyRewards.registerDConsole(console, screens.dailyRewards, screens.sc);
    }

    /// <summary>
    /// The back key (Escape, as on Android) goes back through the screens.
    /// </summary>
    public void Update() {
      // Fuel refills are checked every frame against the local clock, so fuel comes back while the
      // game is running and not only at start-up.
      fuel.update(DateTime.Now);
      // The result of back is ignored; a press with nothing to close or go back to does nothing
      // more.
      if (Input.GetKeyDown(KeyCode.Escape)) screens.back();
    }
  }
}
