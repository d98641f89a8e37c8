/*
 * Adds a rewarded-ad button to the unlock screen and turns watched videos into watchedIncentivized
 * events. While the screen is entered, the button's visibility follows whether an incentivized ad
 * is available, and each change is reported to analytics. disable stops that tracking. With
 * testing shortcuts on, the button is kept visible, and a click that shows no ad fires the event
 * directly.
 */
using com.tinylabproductions.TLPGame.AdNetworks;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using Assets.Code.Screens.enums;
using Assets.Code.Utils;
using Assets.modules.screen_controller;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Unlock {
  public abstract class ItemUnlockScreenWithAds : ItemUnlockScreen {
    [SerializeField, FormerlySerializedAs("watchAds")]
    UIClickForwarder _watchAd;

    public abstract class Init : ItemUnlockScreen.Init {
      private readonly ItemUnlockScreenWithAds backing;
      private readonly TLPAnalytics analytics;
      private readonly IRxVal<Option<TLPAds>> adsRx;
      readonly Subject<Unit> _watchedIncentivized = new Subject<Unit>();

      public UIClickForwarder watchAd { get { return backing._watchAd; } }
      public IObservable<Unit> watchedIncentivized { get { return _watchedIncentivized; } }

      // Subscription for incentivized ad availability
      ISubscription incentivizedAdSubscription = Subscription.empty;

      protected Init(
        ItemUnlockScreenWithAds backing, Future<TLPAds> adsF,
        TLPAnalytics analytics, ScreensEnum screenType, string nameSuffix = null
      ) : base(backing, screenType, nameSuffix) {
        this.backing = backing;
        this.analytics = analytics;
        adsRx = adsF.toRxVal();
        backing._watchAd.gameObject.SetActive(allowFakeWatchingAds);
        backing._watchAd.onClick.subscribe(backing.gameObject, _ => {
          // This is true only when ads are loaded and showRewarded returns a result. The event
          // then fires later, and only if the video was watched. A false result falls back to a
          // direct event when testing shortcuts allow it.
          if (!adsRx.value.fold(false, ads =>
            ads.showRewarded(analyticsScreenName()).fold(false, result => {
              result.videoWatched.onComplete(watched => { if (watched) _watchedIncentivized.push(F.unit); } );
              return true;
            })
          ) && allowFakeWatchingAds) _watchedIncentivized.push(F.unit);
        });
      }

      public override void onEnter() {
        base.onEnter();
        // The no-op tracker leaves this subscription's lifetime to the stored handle, which
        // disable cancels. Each enter creates a fresh subscription.
        incentivizedAdSubscription = IncentivizedScreenHelper.hasIncentivized(adsRx).subscribe(NoOpDisposableTracker.instance, hasInc => {
          analytics.report(new AE_TLPAds_IncentivizedButtonRender(hasInc, analyticsScreenName()));
          backing._watchAd.gameObject.SetActive(hasInc || allowFakeWatchingAds);
        });
      }

      public override void disable() {
        base.disable();
        incentivizedAdSubscription.unsubscribe();
      }

      static bool allowFakeWatchingAds { get { return TestingShortcuts.enabled; } }

      public override bool hasActiveButtons { get {
        return base.hasActiveButtons || backing._watchAd.gameObject.activeSelf;
      } }
    }
  }
}
