/*
 * Tracks a daily-reward streak stored in player prefs. The constructor rolls the stored play day
 * forward: on a new day it clears the claimed flag and either extends or zeroes the streak.
 * claimReward then marks today as claimed and reports the claim to analytics. getDailyRewardByDay
 * maps a day number to coins or a box, and registerDConsole exposes the stored values for
 * debugging.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Init;
using Assets.Code.Screens;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPLib.Components.DebugConsole;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using static com.tinylabproductions.TLPLib.Data.typeclasses.Numeric;

namespace Assets.Code.Models {
  public class DailyRewardsModel {
    private readonly TLPAnalytics analytics;

    private readonly PrefVal<uint> _streakLength;
    public uint streakLength => _streakLength.value;

    private readonly PrefVal<bool> claimed;
    public bool isDailyRewardAvailable => !claimed.value;

    private readonly PrefVal<DateTime> lastPlayDay;

    public readonly DateTime nextRewardAvailableAt;

    public DailyRewardsModel(TLPAnalytics analytics) {
      this.analytics = analytics;
      var now = DateTime.Now;
      var today = now.Date;

      _streakLength = PrefVal.player.uinteger("daily-reward-streak", 0u);
      lastPlayDay = PrefVal.player.dateTime("last-play-day", now);
      claimed = PrefVal.player.boolean("claimed-todays-reward", false);

      // This runs only on the first construction of a new calendar day. A gap of exactly one day
      // adds one to the streak, while a longer gap, or a stored day later than today, resets it to
      // 0.
      if (lastPlayDay.value.Date != today) {
        claimed.value = false;
        _streakLength.value = today - lastPlayDay.value.Date == TimeSpan.FromDays(1) 
          ? _streakLength.value + 1 
          : 0;
      }
      // The day is stored as midnight, so later constructions on the same day skip the branch
      // above.
      lastPlayDay.value = today;
      nextRewardAvailableAt = today.AddDays(1);
    }

    public void registerDConsole(
      DConsoleRegistrar r, LazyVal<Daily.DailyRewards.Init> view, ScreenController sc
    ) {
      r.registerToggle("claimed", claimed);
      r.registerNumeric("streakLength", _streakLength, uInteger, ImmutableList.Create(0u));
      // This takes effect only at the next construction of the model, because the streak is
      // evaluated in the constructor.
      r.register("Set last play day yesterday", () => {
        var yesterday = DateTime.Now.AddDays(-1);
        lastPlayDay.value = yesterday;
        return yesterday;
      });
      r.register("Show screen", () => sc.goToNextScreen(view.strict.updateForChangeScreen(sc.active.value)));
    }

    public void claimReward() {
      claimed.value = true;
      // The report carries the streak plus one, so a first-day claim with streak 0 reports 1.
      analytics.report(new AE_ClaimDailyReward(_streakLength.value + 1));
    }

    /// <summary>
    /// Every fifth day gives a box: day 10 gives BoxReward(2), day 3 gives CoinReward(225), and day
    /// 0 counts as a box of 0.
    /// </summary>
    public DailyReward getDailyRewardByDay(int day) =>
      new DailyReward(
        day % 5 == 0
          ? Either<DailyReward.CoinReward, DailyReward.BoxReward>.Right(
            new DailyReward.BoxReward(day / 5))
          : Either<DailyReward.CoinReward, DailyReward.BoxReward>.Left(
            new DailyReward.CoinReward(75 * day)));

    public struct DailyReward {
      public readonly Either<CoinReward, BoxReward> reward;

      public DailyReward(Either<CoinReward, BoxReward> reward) {
        this.reward = reward;
      }

      public struct CoinReward {
        public readonly int amount;

        public CoinReward(int amount) {
          this.amount = amount;
        }
      }

      public struct BoxReward {
        public readonly int amount;

        public BoxReward(int amount) {
          this.amount = amount;
        }
      }
    }
  }
}
