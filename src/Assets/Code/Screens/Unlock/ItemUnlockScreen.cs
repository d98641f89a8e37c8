/*
 * Purchase screen with two buy buttons, one item and all content, each with a price label. The
 * nested Init wraps the scene component. Its constructor hides both buttons and clears both
 * labels. setItemPrice and setAllContentPrice later reveal each button once its store price
 * completes. Each button keeps at most one pending price subscription, and a new request replaces
 * the old one. disableNoAds swaps two serialized sets of objects.
 */
using com.tinylabproductions.TLPGame.tlpiab;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using Assets.Code.Screens.enums;
using UnityEngine;
using UnityEngine.UI;
using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Unlock {
  public abstract class ItemUnlockScreen : ScreenBehaviour {
    [SerializeField] protected UIClickForwarder _buyOneItem, _buyAllContent;
    [SerializeField] protected Text
      oneItemPrice, allContentPrice;

    [SerializeField] GameObject[] noAdsObjectsToEnable;
    [SerializeField] GameObject[] noAdsObjectsToDisable;

    public abstract class Init : DefaultScreen, IHasBuyWholeGameButton {
      private readonly ItemUnlockScreen backing;
      public UIClickForwarder buyOneItem { get { return backing._buyOneItem; } }
      public UIClickForwarder buyAllContent { get { return backing._buyAllContent; } }
      public bool buyAllContentActive {
        get { return buyAllContent.gameObject.activeSelf; }
        set { buyAllContent.gameObject.SetActive(value); }
      }

      public bool buyAllContentHasPrice { get { return true; } }

      /// <summary>
      /// These hold the pending store-price callbacks so that a later price request can cancel the
      /// earlier one.
      /// </summary>
      Option<ISubscription> oneItemPriceSubscription = F.none<ISubscription>();
      Option<ISubscription> allContentPriceSubscription = F.none<ISubscription>();

      protected Init(
        ItemUnlockScreen backing, ScreensEnum screenType, string nameSuffix = null
      ) : base(screenType, nameSuffix) {
        this.backing = backing;
        backing._buyOneItem.gameObject.SetActive(false);
        backing._buyAllContent.gameObject.SetActive(false);
        // Buttons stay hidden and labels empty until a store price completes, so an item whose
        // price never arrives never gets a buy button.
        backing.oneItemPrice.text = backing.allContentPrice.text = "";
      }

      public override GameObject gameObject { get { return backing.gameObject; } }

      /// <summary>
      /// Either buy button being visible counts; subclasses add their own buttons to this check.
      /// </summary>
      public virtual bool hasActiveButtons {
        get { return backing._buyOneItem.gameObject.activeSelf || backing._buyAllContent.gameObject.activeSelf; }
      }

      public void setItemPrice(IAPState purchase) {
        setPrice(purchase, backing._buyOneItem, backing.oneItemPrice, ref oneItemPriceSubscription);

      }

      public void setAllContentPrice(IAPState purchase) {
        setPrice(purchase, backing._buyAllContent, backing.allContentPrice, ref allContentPriceSubscription);
      }

      public static void setPrice(IAPState iapState, Component button, Text text, ref Option<ISubscription> subscriptionOpt) {
        // Cancelling first stops a late price from an earlier IAPState from overwriting the label
        // for the current one.
        foreach (var subscription in subscriptionOpt) subscription.unsubscribe();
        subscriptionOpt = F.some(iapState.storePrice.onCompleteCancellable(price => {
          button.gameObject.SetActive(true);
          text.text = price.displayPrice;
        }));
      }

      public void disableNoAds() {
        foreach (var go in backing.noAdsObjectsToEnable) go.SetActive(true);
        foreach (var go in backing.noAdsObjectsToDisable) go.SetActive(false);
      }
    }
  }
}
