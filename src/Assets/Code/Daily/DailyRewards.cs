/*
 * Shows the current streak day and its reward and lets the reward be claimed once. Init wires the
 * claim and close buttons of the DailyRewards view and reads the day and reward from the model.
 * refresh redraws both texts and hides the claim button once the model reports no reward
 * available. A claim takes today's reward, calls claimReward, hands the reward to giveReward, then
 * refreshes; close pushes a back event.
 */
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
  /// <summary>
  /// Today's daily reward: the streak day, what it gives, and claim while it is still unclaimed.
  /// </summary>
  public class DailyRewards : ScreenBehaviour {
    [SerializeField] Text day, reward;
    [SerializeField] GameObject claimButton, closeButton;

    public class Init : DefaultScreen {
      readonly DailyRewards backing;
      readonly DailyRewardsModel model;
      public override GameObject gameObject => backing.gameObject;

      public Init(
        DailyRewards backing, DailyRewardsModel model, IObserver<ScreenEvent> eventStream,
        System.Act<DailyRewardsModel.DailyReward> giveReward
      ) : base(ScreensEnum.DailyReward) {
        this.backing = backing;
        this.model = model;
        backing.claimButton.uiClick().subscribe(backing.gameObject, _ => {
          if (!model.isDailyRewardAvailable) return;
          // Read before claimReward, because todaysReward is derived from streakLength, which the
          // claim can change.
          var todays = todaysReward;
          model.claimReward();
          giveReward(todays);
          refresh();
        });
        backing.closeButton.uiClick().subscribe(backing.gameObject, _ => eventStream.push(ScreenEventBackClicked.default_));
      }

      /// <summary>
      /// The streak length counts from zero, e.g. a streak of 0 shows "Day 1".
      /// </summary>
      int todaysDay => (int) model.streakLength + 1;
      DailyRewardsModel.DailyReward todaysReward => model.getDailyRewardByDay(todaysDay);

      /// <summary>
      /// Brings the view up to date before the controller changes to it.
      /// </summary>
      public Init updateForChangeScreen(IScreen current) {
        refresh();
        return this;
      }

      void refresh() {
        backing.day.text = $"Day {todaysDay}";
        // The reward is either coins or a box, and fold picks the matching text.
        backing.reward.text = todaysReward.reward.fold(c => $"{c.amount} coins", b => $"{b.amount} box");
        backing.claimButton.SetActive(model.isDailyRewardAvailable);
      }
    }
  }
}
