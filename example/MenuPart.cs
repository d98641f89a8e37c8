// The menu scene: Main with its screens, worlds with levels (one locked, one on fuel), dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using Assets.modules.legacy_block_bar;
using com.tinylabproductions.TLPGame.tlpiab;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.ui;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.FoundationPart;
using Object = UnityEngine.Object;

namespace Example {
  public static class MenuPart {
    /// <summary>
    /// Holds the instantiated Main that buildMain returns, not the prefab. show and the other parts
    /// reach screens, coins and worlds through it.
    /// </summary>
    public static Main main;

    /// <summary>
    /// Adds a RectTransform to a fresh child with a default size of 100 by 100.
    /// </summary>
    static RectTransform rect(GameObject parent, string name, float w = 100, float h = 100) {
      var r = child(parent, name).AddComponent<RectTransform>();
      r.sizeDelta = new Vector2(w, h);
      return r;
    }
    static Text text(GameObject parent, string name) => add<Text>(parent, name);
    static UIClickForwarder forwarder(GameObject parent, string name) => add<UIClickForwarder>(parent, name);

    // A world's levels; the play session's levels go here.
    public static GameObject[] levels(string world, int count) =>
      Enumerable.Range(1, count).Select(i => Host.prefab($"{world}-level{i}")).ToArray();

    /// <summary>
    /// Only locked worlds get a product id, "world-{name}", so desert becomes "world-desert" while
    /// hills and moon get null. The store command looks products up by ids of this form.
    /// </summary>
    public static WorldData world(
      string name, GameObject[] levels, LevelSelectScreen levelSelect, bool locked = false, int coinPrice = 0
    ) => new WorldData {
      name = name, levels = levels, levelSelect = levelSelect, locked = locked, coinPrice = coinPrice,
      productId = locked ? $"world-{name}" : null
    };

    // The game's worlds: a grid world, a locked one, and an advanced world on fuel.
    public static WorldData[] worlds() => new[] {
      world("hills", levels("hills", 14), levelSelectGrid("hills")),
      world("desert", levels("desert", 5), levelSelectGrid("desert"), locked: true, coinPrice: 250),
      world("moon", levels("moon", 6), levelSelectAdvanced("moon"))
    };

    // Level buttons in pages of 6 with prev/next and pagination, named "{prefix}-..." .
    static LevelSelectPanelGrid grid(GameObject parent, string prefix, bool advancedButtons) {
      // Every child name carries the prefix, so two worlds' panels can be told apart when found by
      // name.
      var panel = rect(parent, $"{prefix}-panel", 800, 400).gameObject;
      var grid = panel.AddComponent<LevelSelectPanelGrid>();
      var carousel = add<Carousel>(panel, $"{prefix}-carousel");
      var page = child(panel, $"{prefix}-grid");
      // There is one button template per panel. advancedButtons picks LevelButtonAdvanced or
      // LevelButton, and both get a number label, a lock image and a background Image on the
      // button's own object.
      var button = advancedButtons ? add<LevelButtonAdvanced>(panel, $"{prefix}-level") : add<LevelButton>(panel, $"{prefix}-level");
      button.label = text(button.gameObject, "number");
      button.lockImage = add<Image>(button.gameObject, "lock");
      button.background = button.gameObject.AddComponent<Image>();
      // Only the advanced template gets the three star images and the special star. The show
      // counts the active stars as asterisks.
      if (button is LevelButtonAdvanced adv) {
        adv.star1 = add<Image>(button.gameObject, "star1");
        adv.star2 = add<Image>(button.gameObject, "star2");
        adv.star3 = add<Image>(button.gameObject, "star3");
        adv.specialStar = add<Image>(button.gameObject, "special");
      }
      // The pagination bar gets a single "block" Image child, the same setup the fuel bar uses.
      var pagination = add<BlockBar>(panel, $"{prefix}-page");
      pagination.set("block", add<Image>(pagination.gameObject, "block"));
      // levelsPerScreen is 6, and the prev and next page controls are plain children of the panel.
      return grid.set("levelsPerScreen", 6).set("grid", page).set("button", button).set("carousel", carousel)
        .set("prevPage", child(panel, $"{prefix}-prev")).set("nextPage", child(panel, $"{prefix}-next"))
        .set("pagination", pagination);
    }

    public static LevelSelectScreen levelSelectGrid(string prefix) {
      var root = Host.prefab($"{prefix}-select");
      // The root gets its RectTransform before the screen component is added.
      root.AddComponent<RectTransform>();
      return root.AddComponent<LevelSelectScreen>().set("levelSelectPanel", grid(root, prefix, false));
    }

    // Level info and fuel refill panels, fuel bar, refill timer, map fog and total stars.
    public static LevelSelectScreen levelSelectAdvanced(string prefix) {
      var root = Host.prefab($"{prefix}-select");
      root.AddComponent<RectTransform>();
      // The info panel's title and stars texts are named "{prefix}-info-title" and
      // "{prefix}-info-stars", which is how the show reads them back.
      var info = add<LevelInfoPanelBinding>(root, $"{prefix}-info");
      info.set("title", text(info.gameObject, $"{prefix}-info-title")).set("stars", text(info.gameObject, $"{prefix}-info-stars"));
      info.playButton = child(info.gameObject, $"{prefix}-play");
      info.closeButton = child(info.gameObject, $"{prefix}-close-info");
      // The refill panel offers four separate children: close, free refill, paid refill and a
      // video refill.
      var refill = add<GasRefillPanelBinding>(root, $"{prefix}-refill");
      refill.closeButton = child(refill.gameObject, $"{prefix}-close-refill");
      refill.freeRefill = child(refill.gameObject, $"{prefix}-free-refill");
      refill.buyRefill = child(refill.gameObject, $"{prefix}-buy-refill");
      refill.watchVideo = child(refill.gameObject, $"{prefix}-ad-refill");
      var refillButton = child(root, $"{prefix}-refill-button");
      // The fuel bar is a BlockBar under the fuel object. The show prints its active and max
      // actions, found by "{prefix}-fuel-bar".
      var fuel = add<WorldFuel>(root, $"{prefix}-fuel");
      var bar = add<BlockBar>(fuel.gameObject, $"{prefix}-fuel-bar");
      bar.set("block", add<Image>(bar.gameObject, "block"));
      fuel.set("bar", bar).set("refillButton", refillButton);
      // The timer text is the child named "time", and the show reads it by that name. "next fuel
      // in " is set as the timer's prefix.
      var timer = add<RefillTimer>(root, $"{prefix}-timer");
      timer.prefix = "next fuel in ";
      timer.timer = text(timer.gameObject, "time");
      var scroll = rect(root, $"{prefix}-map", 1000, 400);
      var fog = scroll.gameObject.AddComponent<AdvancedMapFog>();
      fog.scrollContent = scroll;
      // Each tuple is (minLevel, maxLevel, scrollWidth), and the fog object is named after
      // minLevel. That gives fog0 for 0 to 1 at width 1000, fog2 for 2 to 4 at 1600, and fog5 for
      // 5 to 99 at 2000. Level ids count from 0, so moon's sixth level, id 5, falls in fog5.
      fog.blockDatas = new[] { (0, 1, 1000), (2, 4, 1600), (5, 99, 2000) }.Select(b => new AdvancedMapFog.FogBlockData {
        go = child(scroll.gameObject, $"{prefix}-fog{b.Item1}"), minLevel = b.Item1, maxLevel = b.Item2, scrollWidth = b.Item3
      }).ToArray();
      // The total-stars text is a separate child of the root, named "{prefix}-total", rather than
      // a child of the stars object.
      add<WorldTotalStars>(root, $"{prefix}-stars").set("text", text(root, $"{prefix}-total"));
      // Returns a LevelSelectScreenAdvanced typed as LevelSelectScreen, so worlds() can mix both
      // kinds.
      return root.AddComponent<LevelSelectScreenAdvanced>()
        .set("levelSelectPanel", grid(root, prefix, true)).set("levelInfoPanel", info).set("gasRefillPanel", refill)
        .set("refillButton", refillButton).set("controllerScrolling", add<ControllerScrollingGameObject>(root, $"{prefix}-scrolling"));
    }

    /// <summary>
    /// The dialog stays a prefab and is never instantiated here. Main receives it as dialogPrefab.
    /// </summary>
    static ModalDialog dialogPrefab() {
      var root = Host.prefab("dialog");
      var dialog = root.AddComponent<ModalDialog>();
      var window = rect(root, "dialog-window");
      // Each dialog button is an Image with a "{name}-label" Text child. The show finds open
      // dialogs' buttons by the "dialog-b" prefix and prints that label.
      Image button(string name) {
        var b = add<Image>(root, name);
        text(b.gameObject, $"{name}-label");
        return b;
      }
      return dialog.set("window", window).set("message", text(root, "dialog-text"))
        .set("button1", button("dialog-b1")).set("button2", button("dialog-b2")).set("closeButton", child(root, "dialog-close"));
    }

    /// <summary>
    /// Shared wiring for the world unlock and no-ads screens, all named "{name}-...". The show
    /// reads "no-ads-price", "no-ads-buy", "no-ads-thanks" and "no-ads-ads-note", and
    /// "unlock-price" and "unlock-buy", from these children.
    /// </summary>
    static T itemUnlock<T>(GameObject parent, string name) where T : ItemUnlockScreen {
      var screen = add<T>(parent, name);
      var s = screen.gameObject;
      return screen.set("_buyOneItem", forwarder(s, $"{name}-buy")).set("_buyAllContent", forwarder(s, $"{name}-buy-all"))
        .set("oneItemPrice", text(s, $"{name}-price")).set("allContentPrice", text(s, $"{name}-all-price"))
        .set("noAdsObjectsToEnable", new[] { child(s, $"{name}-thanks") }).set("noAdsObjectsToDisable", new[] { child(s, $"{name}-ads-note") });
    }

    // The game scene's root with every menu screen, and a scene shown with world select.
    public static Main buildMain(WorldData[] worldDatas = null) {
      // The scene name must match worldSelectScene below. Rain starts inactive, so the show's menu
      // scene list starts as "menu-clouds menu-sun".
      var bg = SceneManager.CreateScene("menu-background");
      foreach (var name in new[] { "menu-clouds", "menu-sun", "menu-rain" }) {
        var o = new GameObject(name);
        SceneManager.MoveGameObjectToScene(o, bg);
        o.SetActive(name != "menu-rain");
      }
      var root = Host.prefab("main");
      var m = root.AddComponent<Main>();
      // With no worlds passed, the three default worlds are used.
      m.worldDatas = worldDatas ?? worlds();
      m.worldSelectScene = "menu-background";
      // The promotion gets empty texture arrays and the same country code as countryCode.
      m.promotion = ScriptableObject.CreateInstance<GreedyGamePromotion>().set("_targetCountryCode", "LT")
        .set("billboardTextures", new Texture2D[0]).set("coinTextures", new Texture2D[0]);
      m.countryCode = "LT";
      m.canvasCamera = add<Camera>(root, "camera");
      // Screens and dialogs get separate parents under one 1280 by 720 canvas.
      var canvas = rect(root, "canvas", 1280, 720).gameObject;
      var screens = rect(canvas, "screens", 1280, 720).gameObject;
      m.screensParent = screens.transform;
      m.dialogParent = rect(canvas, "dialogs").transform;
      m.dialogPrefab = dialogPrefab();

      var ws = m.worldSelectScreen = add<WorldSelectScreen>(screens, "world-select");
      // The view is 800 wide and its content 1200, so the world list is wider than what is
      // visible. The WorldButton template lives in the content, where the show looks for world
      // buttons under "worlds".
      var scroll = rect(ws.gameObject, "worlds-view", 800, 300).gameObject.AddComponent<CustomScrollRect>();
      var content = rect(scroll.gameObject, "worlds", 1200, 300);
      scroll.content = content;
      var wb = add<WorldButton>(content.gameObject, "world-template");
      wb.set("label", text(wb.gameObject, "name")).set("stars", text(wb.gameObject, "stars")).set("lockIcon", child(wb.gameObject, "lock"));
      // The no-ads button is also the only object in the world select screen's
      // noAdsObjectsToDisable.
      m.noAdsButton = child(ws.gameObject, "no-ads-button");
      ws.set("grid", content.gameObject).set("button", wb).set("noAdsObjectsToDisable", new[] { m.noAdsButton })
        .set("buyAll", forwarder(ws.gameObject, "buy-all")).set("customScrollRect", scroll)
        .set("controllerScrolling", add<ControllerScrollingGameObject>(ws.gameObject, "worlds-scrolling"));
      m.dailyRewardsButton = child(ws.gameObject, "daily-button");
      m.buyBoxButton = child(ws.gameObject, "box-button");
      // The box button is placed at local (-400, 300, 0) under world select.
      m.buyBoxButton.transform.localPosition = new Vector3(-400, 300, 0);
      var toggle = add<DataCollectionToggle>(ws.gameObject, "data-toggle");
      // The toggle's state appears as the on and off children. The show reports "on" when data-on
      // is active.
      m.dataCollectionToggle = toggle.set("on", child(toggle.gameObject, "data-on")).set("off", child(toggle.gameObject, "data-off"));

      m.worldUnlockScreen = itemUnlock<WorldUnlockScreen>(screens, "unlock");
      var u = m.worldUnlockScreen.gameObject;
      // On top of the shared unlock wiring, this adds the ad and coin forwarders and the coin
      // price text.
      m.worldUnlockScreen.set("_watchAd", forwarder(u, "unlock-ad")).set("_buyWithCoins", forwarder(u, "unlock-coins"))
        .set("_coinPrice", text(u, "unlock-coin-price"));
      m.noAdsScreen = itemUnlock<NoAdsScreen>(screens, "no-ads");

      var box = add<BuyBoxScreen>(screens, "buy-box");
      // The box binding sits on its own child, holding buy, close, the box, the details object and
      // the price text.
      var binding = add<BuySupriseBoxBinding>(box.gameObject, "box-binding");
      var b = binding.gameObject;
      binding.buyBoxButton = forwarder(b, "box-buy");
      binding.closeButton = forwarder(b, "box-close");
      binding.boxGameObject = child(b, "box");
      binding.delayStuff = child(b, "box-details");
      binding.boxPriceText = text(b, "box-price");
      m.buyBoxScreen = box.set("buySupriseBoxBinding", binding);

      var daily = add<DailyRewards>(screens, "daily");
      m.dailyRewardsScreen = daily.set("day", text(daily.gameObject, "daily-day")).set("reward", text(daily.gameObject, "daily-reward"))
        .set("claimButton", child(daily.gameObject, "daily-claim")).set("closeButton", child(daily.gameObject, "daily-close"));

      // The coins view sits on the canvas beside screens rather than among them. The show reads
      // "coins-text" and checks "coins-plus".
      var coins = add<GameCoinsView>(canvas, "coins");
      m.coinsView = coins.set("icon", rect(coins.gameObject, "coin-icon")).set("currencyText", text(coins.gameObject, "coins-text"))
        .set("buyCoins", forwarder(coins.gameObject, "buy-coins")).set("plusIcon", child(coins.gameObject, "coins-plus"));
      // Only the instantiated copy's Main is stored and returned.
      return main = Object.Instantiate(root).GetComponent<Main>();
    }

    /// <summary>
    /// Searches all descendants, inactive ones included, and returns the first with that exact
    /// name. If none matches, First throws.
    /// </summary>
    public static GameObject sub(Component c, string name) =>
      c.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    /// <summary>
    /// Empty for an active object, " (hidden)" otherwise; it is meant to be appended to a label.
    /// </summary>
    static string on(GameObject o) => o.activeInHierarchy ? "" : " (hidden)";
    static string txt(string name) => Program.obj(name).GetComponent<Text>().text;
    static bool shown(string name) => Program.obj(name).activeInHierarchy;

    /// <summary>
    /// These hold the last printed level start and store requests, so show prints those lines only
    /// when they change.
    /// </summary>
    static Option<Tpl<WorldModel, LevelId>> shownStart;
    static string asked;

    /// <summary>
    /// Each world's purchase info comes first, and worlds whose option is empty add nothing. Then
    /// come the four fixed products.
    /// </summary>
    static IEnumerable<IAPState> iaps() => main.worlds.SelectMany(w => w.purchaseInfoOpt)
      .Concat(new[] { main.noAdsIAP, main.allContentIAP, main.coinsIAP, main.fuelIAP });

    static void show() {
      var s = main.screens;
      var active = s.sc.active.value;
      // The coin count is printed twice, once from the model and once from the view's text, with "
      // +" added when the plus icon is shown.
      Console.WriteLine($"screen: {active.analyticsScreenName()} | coins {main.coins.coins.value} (view {txt("coins-text")}{(shown("coins-plus") ? " +" : "")})" +
        $" | boxes {main.boxes.value} free {main.freeBoxes.value} | fuel {main.fuel.currentFuel.value}/{main.fuel.maxFuel}" +
        $" | menu scene: {string.Join(" ", new[] { "menu-clouds", "menu-sun", "menu-rain" }.Where(shown))}");
      // Lists each product with pending buy requests as "id Nx". The assignment inside the
      // interpolation updates asked, so an unchanged list prints nothing, and an emptied list
      // prints an empty entry once.
      var askedNow = string.Join(", ", iaps().Where(i => i.buyRequests > 0).Select(i => $"{i.productId} {i.buyRequests}x"));
      if (askedNow != asked) Console.WriteLine($"  store asked (unpaid): {asked = askedNow}");
      // Only these screen kinds print a detail line; any other active screen prints nothing more.
      switch (active) {
        case WorldSelectScreen.Init _:
          Console.WriteLine("  " + string.Join(" | ", Program.obj("worlds").GetComponentsInChildren<WorldButton>()
            .Select(w => w.transform).Select(t => $"{t.name}: {sub(t, "name").GetComponent<Text>().text} stars {sub(t, "stars").GetComponent<Text>().text}{(sub(t, "lock").activeSelf ? " locked" : "")}")));
          Console.WriteLine($"  scrolling {(shown("worlds-scrolling") ? "on" : "off")}, no-ads button{on(Program.obj("no-ads-button"))}," +
            $" data collection {(Program.obj("data-on").activeSelf ? "on" : "off")}," +
            $" promotion for {main.countryCode}: {main.promotionInit.isSome}");
          break;
        // This case also matches the advanced screen, whose extra line is checked inside. The page
        // is printed counting from 1.
        case LevelSelectScreen.Init ls:
          var carousel = ls.gameObject.GetComponentInChildren<Carousel>();
          Console.WriteLine($"  page {carousel.page.value + 1}/{carousel.elementsCount}: " + string.Join(" ",
            carousel.currentElement.value.get.gameObject.GetComponentsInChildren<LevelButton>()
            .Select(bt => bt.name + (bt.lockImage.gameObject.activeSelf ? "(locked)" : "")
              + (bt is LevelButtonAdvanced a ? new string('*', new[] { a.star1, a.star2, a.star3 }.Count(i => i.gameObject.activeSelf)) : ""))));
          if (ls is LevelSelectScreenAdvanced.Init) {
            // The world prefix comes from the screen object's name with "-levels" removed. Every
            // lookup below depends on that prefix.
            var w = ls.gameObject.name.Replace("-levels", "");
            var fuelBar = Program.obj($"{w}-fuel-bar").GetComponent<BlockBar>();
            Console.WriteLine($"  fuel bar {fuelBar.activeActions}/{fuelBar.maxActions}, refill button{on(Program.obj($"{w}-refill-button"))}," +
              $" timer '{txt("time")}', total stars {txt($"{w}-total")}, fog {string.Join(" ", ls.gameObject.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith($"{w}-fog")).Select(t => t.name))}," +
              $" info panel{on(Program.obj($"{w}-info"))} '{txt($"{w}-info-title")} {txt($"{w}-info-stars")}', refill panel{on(Program.obj($"{w}-refill"))}");
          }
          break;
        case WorldUnlockScreen.Init u:
          Console.WriteLine($"  coin price {u.coinPrice.text}, store price '{txt("unlock-price")}'{on(Program.obj("unlock-buy"))}," +
            $" ad button{on(Program.obj("unlock-ad"))}");
          break;
        case NoAdsScreen.Init _:
          Console.WriteLine($"  buy{on(Program.obj("no-ads-buy"))} '{txt("no-ads-price")}', ads note{on(Program.obj("no-ads-ads-note"))}, thanks{on(Program.obj("no-ads-thanks"))}");
          break;
        case DailyRewards.Init _:
          Console.WriteLine($"  {txt("daily-day")}: {txt("daily-reward")}, claim{on(Program.obj("daily-claim"))}");
          break;
        case BuyBoxScreen.Init _:
          Console.WriteLine($"  box price {txt("box-price")}, details{on(Program.obj("box-details"))}, box at {Program.obj("box").transform.localPosition} scale {Program.obj("box").transform.localScale}");
          break;
      }
      // The first Text of each open dialog is printed as its message, with line breaks flattened
      // to spaces, and then each "dialog-b" button with its label.
      foreach (var d in s.dialogs.pool.open)
        Console.WriteLine($"  dialog: {d.GetComponentsInChildren<Text>().First().text.Replace("\n", " ")} " +
          string.Join(" ", d.GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("dialog-b")).Select(i => $"[{i.name}: {i.GetComponentInChildren<Text>().text}]")));
      // On a change, the new value is stored, and looping over the option prints once if a level
      // started and nothing if none. The level is printed counting from 1.
      if (s.startedLevel.value != shownStart)
        foreach (var lvl in shownStart = s.startedLevel.value) Console.WriteLine($"  level start: {lvl._1.name} level {lvl._2.id + 1}");
    }

    public static void build() {
      (shownStart, asked) = (F.none<Tpl<WorldModel, LevelId>>(), "");
      buildMain();
      // Inserting at index 0 puts the screen line before the lines that other parts add with Add.
      Program.shows.Insert(0, show); // the screen first
      // Presses Escape for exactly one step and then releases it, so the back press lasts one
      // frame.
      Program.commands["back"] = a => { Input.setKey(KeyCode.Escape, true); Host.step(1); Input.setKey(KeyCode.Escape, false); };
      Program.commands["console"] = a => Console.WriteLine($"  console: {main.console.run(string.Join(" ", a))}");
      // the store answers a product's price: store PRODUCT PRICE
      Program.commands["store"] = a => iaps().First(i => i.productId == a[0]).giveStorePrice(a[1]);
    }
  }
}
