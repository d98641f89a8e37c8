/*
 * Unlock screen for a world. It adds a buy-with-coins button and a coin price label to the ad and
 * purchase buttons, and counts the coin button in hasActiveButtons. On each entry it requests the
 * item price of the currently selected world.
 */
using com.tinylabproductions.TLPGame.AdNetworks;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Reactive;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Utils;
using Assets.modules.screen_controller;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : ItemUnlockScreenWithAds {
    [SerializeField] UIClickForwarder _buyWithCoins;
    [SerializeField, FormerlySerializedAs("gemPrice")] Text _coinPrice;
    
    public class Init : ItemUnlockScreenWithAds.Init {
      readonly WorldUnlockScreen backing;
      readonly IRxVal<WorldModel> selectedWorld;

      public Init(
        WorldUnlockScreen backing, Future<TLPAds> adsF, TLPAnalytics analytics,
        IRxVal<WorldModel> selectedWorld
      ) : base(backing, adsF, analytics, ScreensEnum.WorldUnlock) {
        this.backing = backing;
        this.selectedWorld = selectedWorld;
      }

      public UIClickForwarder buyWithCoins { get { return backing._buyWithCoins; } }
      public Text coinPrice { get { return backing._coinPrice; } }

      public override bool hasActiveButtons {
        get { return base.hasActiveButtons || backing._buyWithCoins.gameObject.activeSelf; }
      }

      public override void onEnter() {
        base.onEnter();
        // The selected world is read at entry time, so the price follows whichever world is
        // selected when the screen opens. A world with no purchase info triggers no price request.
        foreach (var iapState in selectedWorld.value.purchaseInfoOpt) setItemPrice(iapState);
      }

      public override GameObject gameObject { get { return backing.gameObject; } }
    }
  }
}
