/*
 * Tests the menu side of the example scene, built by Program.build on cleared PlayerPrefs: world
 * and level select, unlocking, fuel refills, the box shop, dialogs, the data-collection toggle,
 * daily rewards, the coin view and saved progress. The helpers find objects by name, click them
 * and read the active screen from m.screens.sc.active. Purchases are checked through the IAP
 * buyRequests counters and the given store prices, and ads through giveRewarded on the ads object.
 * Progress is checked by building a second Main without clearing PlayerPrefs.
 */
using System;
using System.Linq;
using Assets.Code;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Daily;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Unlock;
using Assets.modules.legacy_block_bar;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPGame.user_consent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
  // The whole example scene, as the game starts, on empty prefs.
  static Main start() {
    // Clearing prefs first makes each test start with defaults: 500 coins, fuel 5, only the first
    // world open.
    PlayerPrefs.DeleteAll();
    Program.build();
    return MenuPart.main;
  }

  static GameObject obj(string name) => Host.find(name);
  static void click(string name) => Host.click(obj(name));
  static string text(string name) => obj(name).GetComponent<Text>().text;
  static bool shown(string name) => obj(name).activeInHierarchy;
  static object active(Main m) => m.screens.sc.active.value;
  /// <summary>
  /// The key is held for one step and then released, so each call counts as a single back press.
  /// </summary>
  static void back() { Input.setKey(KeyCode.Escape, true); Host.step(1); Input.setKey(KeyCode.Escape, false); }

  [Fact] public void worldSelect_opensLevelSelectOrUnlock_andScrollsOnlyWhileEntered() {
    var m = start();
    Assert.IsType<WorldSelectScreen.Init>(active(m));
    Assert.Equal("3. moon", MenuPart.sub(obj("world-3").transform, "name").GetComponent<Text>().text);
    Assert.True(shown("worlds-scrolling"));
    click("world-1");
    Assert.Equal("hills-levels", ((LevelSelectScreen.Init) active(m)).gameObject.name);
    // The scrolling object is switched off while a level select is open and comes back with the
    // world select.
    Assert.False(obj("worlds-scrolling").activeSelf);
    back();
    Assert.IsType<WorldSelectScreen.Init>(active(m));
    click("world-2");
    // On empty prefs the second world is locked, so its button opens the unlock screen instead.
    Assert.IsType<WorldUnlockScreen.Init>(active(m));
  }

  [Fact] public void worldSelect_buyAllStaysUnpaid_noAdsOwnedHidesNoAdsObjects() {
    var m = start();
    click("buy-all");
    Assert.Equal(1, m.allContentIAP.buyRequests);
    // A buy request alone does not unlock; the world stays locked until the purchase is paid.
    Assert.False(m.worlds[1].unlocked.value);
    click("no-ads-button");
    Assert.IsType<NoAdsScreen.Init>(active(m));
    click("no-ads-buy");
    // Buying is ignored until the store price is known; after giveStorePrice the same click sends
    // a request.
    Assert.Equal(0, m.noAdsIAP.buyRequests);
    m.noAdsIAP.giveStorePrice("$1.99");
    click("no-ads-buy");
    Assert.Equal(1, m.noAdsIAP.buyRequests);
    Assert.True(obj("no-ads-button").activeSelf);
    m.noAdsIAP.setPaid();
    // Once marked paid, the no-ads button is hidden.
    Assert.False(shown("no-ads-button"));
  }

  [Fact] public void levelSelect_gridPagesButtons_andStartsOnlyPlayableLevels() {
    var m = start();
    click("world-1");
    Assert.Equal(3u, obj("hills-page").GetComponent<BlockBar>().maxActions);
    click("hills-next");
    Host.step(30);
    // The page bar allows 3 actions; after next and 30 frames it shows 2 active.
    Assert.Equal(2f, obj("hills-page").GetComponent<BlockBar>().activeActions);
    click("hills-level2");
    // Level 2 is not yet playable, so clicking it starts nothing.
    Assert.True(m.screens.startedLevel.value.isNone);
    click("hills-level1");
    // The started level is a tuple whose second item is the level; the first level has id 0.
    Assert.Equal(0, m.screens.startedLevel.value.get._2.id);
  }

  [Fact] public void levelButtons_showStarsFromAchievements_andUnlockAfterCompletion() {
    var m = start();
    // Completing moon level 0 with 2 stars before opening the screen gives two stars on its
    // button, unlocks level 2 but not 3, and shows a total of 2.
    m.worlds[2].completeLevel(new LevelId(0), 2);
    click("world-3");
    var b1 = obj("moon-level1").GetComponent<LevelButtonAdvanced>();
    Assert.True(b1.star2.gameObject.activeSelf);
    Assert.False(b1.star3.gameObject.activeSelf);
    Assert.False(obj("moon-level2").GetComponent<LevelButton>().lockImage.gameObject.activeSelf);
    Assert.True(obj("moon-level3").GetComponent<LevelButton>().lockImage.gameObject.activeSelf);
    Assert.Equal("2", text("moon-total"));
    Assert.True(obj("moon-fog0").activeSelf);
  }

  [Fact] public void advancedLevelSelect_backClosesPanelFirst_playSpendsFuel() {
    var m = start();
    click("world-3");
    click("moon-level1");
    Assert.True(shown("moon-info"));
    // The first back only closes the open info panel; the second leaves the screen.
    back();
    Assert.False(shown("moon-info"));
    Assert.IsType<LevelSelectScreenAdvanced.Init>(active(m));
    back();
    Assert.IsType<WorldSelectScreen.Init>(active(m));
    click("world-3");
    click("moon-level1");
    click("moon-play");
    // Playing spends one unit of the starting 5 fuel, and the refill button then shows.
    Assert.Equal(4, m.fuel.currentFuel.value);
    Assert.Equal("moon", m.screens.startedLevel.value.get._1.name);
    Assert.True(obj("moon-refill-button").activeSelf);
  }

  [Fact] public void refill_freeFills_buyStaysUnpaid_adNeedsAnAd() {
    var m = start();
    click("world-3");
    m.fuel.trySpendFuel();
    click("moon-refill-button");
    click("moon-buy-refill");
    Assert.Equal(1, m.fuelIAP.buyRequests);
    click("moon-ad-refill");
    // Without a rewarded ad ready the ad refill does nothing, so fuel stays at 4; after
    // giveRewarded it refills to 5.
    Assert.Equal(4, m.fuel.currentFuel.value);
    m.adsF.value.get.giveRewarded();
    click("moon-ad-refill");
    Assert.Equal(5, m.fuel.currentFuel.value);
    m.fuel.trySpendFuel();
    click("moon-free-refill");
    // Spending to 4 and taking the free refill brings fuel back to 5.
    Assert.Equal(5, m.fuel.currentFuel.value);
  }

  [Fact] public void worldUnlock_storePrice_coinsUnlockWhenEnough_adButtonOnlyWithAd() {
    var m = start();
    m.worlds[1].purchaseInfoOpt.get.giveStorePrice("$0.99");
    click("world-2");
    Assert.Equal("$0.99", text("unlock-price"));
    Assert.Equal("250", text("unlock-coin-price"));
    Assert.False(shown("unlock-ad"));
    click("unlock-buy");
    Assert.False(m.worlds[1].unlocked.value);
    m.adsF.value.get.giveRewarded();
    Assert.True(shown("unlock-ad"));
    m.coins.trySpend(400);
    // After spending 400 of 500 coins, 100 is less than the 250 price, so a single dialog opens
    // instead of unlocking.
    click("unlock-coins");
    Assert.Single(m.screens.dialogs.pool.open);
    back();
    m.coins.add(400);
    // Adding 400 back gives 500, enough for 250, so the world unlocks and its level select opens.
    click("unlock-coins");
    Assert.True(m.worlds[1].unlocked.value);
    Assert.IsType<LevelSelectScreen.Init>(active(m));
  }

  [Fact] public void buyBox_showsAnimated_buySpendsPriceOrAsks_closeGoesBackAfterHide() {
    var m = start();
    click("box-button");
    Assert.IsType<BuyBoxScreen.Init>(active(m));
    Assert.False(shown("box-details"));
    Host.step(60);
    Assert.True(shown("box-details"));
    click("box-buy");
    // The box costs 300 of the 500 coins, leaving 200, which is too little for a second box.
    Assert.Equal(200, m.coins.coins.value);
    Assert.Equal(1u, m.boxes.value);
    click("box-buy");
    // The second buy opens the not-enough-coins dialog, and its first button sends a coin purchase
    // request.
    click("dialog-b1");
    Assert.Equal(1, m.coinsIAP.buyRequests);
    click("box-close");
    // Close waits for the hide animation; 20 frames later the world select is active.
    Assert.IsType<BuyBoxScreen.Init>(active(m));
    Host.step(20);
    Assert.IsType<WorldSelectScreen.Init>(active(m));
  }

  [Fact] public void notEnoughCoinsDialogs_answerByTheClickedButton() {
    var m = start();
    var answer = BuyBoxScreen.notEnoughCoinsDialog(m.screens.dialogs);
    click("dialog-b2");
    // The dialog answers false when the second button is clicked; the info variant has no second
    // button and answers true on close.
    Assert.Equal(F.some(false), answer.value);
    answer = BuyBoxScreen.notEnoughCoinsInfo(m.screens.dialogs);
    Assert.False(shown("dialog-b2"));
    click("dialog-close");
    Assert.Equal(F.some(true), answer.value);
  }

  [Fact] public void dataCollectionToggle_optOutAsks_optInAppliesAtOnce() {
    var m = start();
    BuyBoxScreen.notEnoughCoinsDialog(m.screens.dialogs);
    BuyBoxScreen.notEnoughCoinsDialog(m.screens.dialogs);
    click("dialog-b2");
    // Both queued coin dialogs are closed first, so the toggle's dialog is the only one open.
    click("dialog-b2");
    click("data-toggle");
    // Opting out asks first; choosing the second button keeps consent on and closes the dialog.
    click("dialog-b2");
    Assert.True(GlobalConsent.dataCollectionAllowedGlobal.value);
    Assert.Empty(m.screens.dialogs.pool.open);
    click("data-toggle");
    Assert.True(GlobalConsent.dataCollectionAllowedGlobal.value);
    click("dialog-b1");
    Assert.False(GlobalConsent.dataCollectionAllowedGlobal.value);
    Assert.True(shown("data-off"));
    // After the opt-out is confirmed, another dialog is closed with its first button, and turning
    // the toggle back on applies at once without asking.
    click("dialog-b1");
    click("data-toggle");
    Assert.True(GlobalConsent.dataCollectionAllowedGlobal.value);
    Assert.True(shown("data-on"));
  }

  static DailyRewardsModel dailyAfter(int daysAgo, uint streak) {
    PlayerPrefs.DeleteAll();
    // Sets the last play day and the streak in prefs before the model is built, so the constructor
    // reads them.
    PrefVal.player.dateTime("last-play-day", DateTime.Now).value = DateTime.Now.AddDays(-daysAgo);
    PrefVal.player.uinteger("daily-reward-streak", 0u).value = streak;
    return new DailyRewardsModel(new TLPAnalytics());
  }

  [Fact] public void dailyStreak_keptSameDay_grownNextDay_resetAfterAGap() {
    // Same day keeps a streak of 3, the next day grows it to 4, and a two-day gap resets it to 0.
    Assert.Equal(3u, dailyAfter(0, 3).streakLength);
    Assert.Equal(4u, dailyAfter(1, 3).streakLength);
    Assert.Equal(0u, dailyAfter(2, 3).streakLength);
  }

  [Fact] public void dailyRewards_claimGivesCoinsAndReports_rewardByDay() {
    var m = start();
    click("daily-button");
    Assert.IsType<DailyRewards.Init>(active(m));
    click("daily-claim");
    // Claiming the day 1 reward adds 75 to the 500 coins and reports day 1 once.
    Assert.Equal(575, m.coins.coins.value);
    Assert.Equal(1u, m.analytics.reported.OfType<AE_ClaimDailyReward>().Single().day);
    Assert.False(shown("daily-claim"));
    // Day 3 gives a Left reward of 225, and day 10 a Right reward of 2.
    Assert.Equal(225, m.dailyRewards.getDailyRewardByDay(3).reward.leftValue.get.amount);
    Assert.Equal(2, m.dailyRewards.getDailyRewardByDay(10).reward.rightValue.get.amount);
  }

  [Fact] public void dailyBoxReward_makesTheNextBoxFree() {
    PlayerPrefs.DeleteAll();
    // Set before build, a streak of 4 makes today's reward the one shown as "1 box".
    PrefVal.player.uinteger("daily-reward-streak", 0u).value = 4;
    Program.build();
    var m = MenuPart.main;
    click("daily-button");
    Assert.Equal("1 box", text("daily-reward"));
    click("daily-claim");
    back();
    click("box-button");
    Assert.Equal("Free!", text("box-price"));
    click("box-buy");
    // The free box leaves coins at 500, spends the free box and adds one box.
    Assert.Equal(500, m.coins.coins.value);
    Assert.Equal(0u, m.freeBoxes.value);
    Assert.Equal(1u, m.boxes.value);
  }

  [Fact] public void dailyConsole_togglesClaim_stepsStreak_showsScreen_setsYesterday() {
    var m = start();
    m.console.run("claimed");
    m.console.run("streakLength +1");
    m.console.run("Show screen");
    Assert.IsType<DailyRewards.Init>(active(m));
    Assert.Equal("Day 2", text("daily-day"));
    Assert.False(shown("daily-claim"));
    m.console.run("Set last play day yesterday");
    Program.build();
    // The rebuilt Main reads yesterday as the last play day, so the streak of 1 grows to 2.
    Assert.Equal(2u, MenuPart.main.dailyRewards.streakLength);
  }

  [Fact] public void coinsView_followsCoins_buyClickGoesToTheStore() {
    var m = start();
    Assert.Equal("500", text("coins-text"));
    m.coins.add(100);
    // The coin text is read after 150 frames, once it shows 600.
    Host.step(150);
    Assert.Equal("600", text("coins-text"));
    Assert.True(shown("coins-plus"));
    click("buy-coins");
    Assert.Equal(1, m.coinsIAP.buyRequests);
  }

  [Fact] public void screens_worldSelectSceneHidesOnlyItsActiveRoots() {
    start();
    click("world-1");
    Assert.False(obj("menu-clouds").activeSelf);
    back();
    Assert.True(obj("menu-clouds").activeSelf);
    // Leaving the level select shows the clouds again, while the rain root, already off, stays
    // off.
    Assert.False(obj("menu-rain").activeSelf);
  }

  [Fact] public void promotion_answersOnlyForItsCountry() {
    // Private fields are set by name; the country check is case sensitive, so "lt" gives none.
    var p = ScriptableObject.CreateInstance<GreedyGamePromotion>().set("_targetCountryCode", "LT")
      .set("billboardTextures", new Texture2D[0]).set("coinTextures", new Texture2D[0]);
    Assert.True(p.initFor("LT").isSome);
    Assert.True(p.initFor("lt").isNone);
  }

  [Fact] public void progress_isReadBackByANewMain() {
    var m = start();
    m.worlds[0].completeLevel(new LevelId(0), 3);
    m.worlds[1].unlock();
    m.coins.trySpend(100);
    m.fuel.trySpendFuel();
    // Building again without clearing prefs must read back 1 level, 3 stars, the unlocked world,
    // 400 coins and fuel 4.
    Program.build();
    var again = MenuPart.main;
    Assert.Equal(1, again.worlds[0].levelsCompleted.value);
    Assert.Equal(3, again.worlds[0].totalStars.value);
    Assert.True(again.worlds[1].unlocked.value);
    Assert.Equal(400, again.coins.coins.value);
    Assert.Equal(4, again.fuel.currentFuel.value);
  }
}
