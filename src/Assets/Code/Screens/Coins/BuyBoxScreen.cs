/*
 * Runs a panel for buying a surprise box, plus two "not enough coins" dialogs. The Init wrapper
 * wires the panel's buttons in its constructor: the buy button only pushes a buy-click event, and
 * the close button plays a shrink animation that hides the panel and then pushes a back event.
 * showAnimated flies and scales the box in from a given transform and reveals the delayed controls
 * only once the scale tween ends. The two static helpers return futures that the dialog buttons
 * complete.
 */
using UnityEngine;
using Assets.modules.screen_controller;
using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Reactive;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Dialog;
using DG.Tweening;
using com.tinylabproductions.TLPLib.Components;
using F = com.tinylabproductions.TLPLib.Functional.F;

namespace Assets.Code.Screens.Coins {
    
    /// <summary>
    /// A Unity component that only holds the binding; all of the screen's behaviour lives in the
    /// nested Init wrapper.
    /// </summary>
    public class BuyBoxScreen : ScreenBehaviour {
        [SerializeField]private Assets.Code.Currency.BuySupriseBoxBinding buySupriseBoxBinding;

        private BuyBoxScreen() {
        }

        public class Init : DefaultScreen, IUsableScreen<ScreensEnum> {
            private readonly BuyBoxScreen backing;

            public override GameObject gameObject => backing.gameObject;
            
            /// <summary>
            /// The price shown when the next box is not free; it is written into the price text in
            /// the constructor and again on each non-free show.
            /// </summary>
            private readonly int lotteryBoxPrice;
            private readonly Vector3 stopAnimationPosition;
            
            private readonly IObserver<ScreenEvent> eventStream;
            
            public Init(BuyBoxScreen backing, int lotteryBoxPrice, IObserver<ScreenEvent> eventStream) : base(
                ScreensEnum.BuyBox, null) {
                this.backing = backing;
                this.lotteryBoxPrice = lotteryBoxPrice;
                this.eventStream = eventStream;

                // The click does not spend coins or open a box itself; whoever observes
                // eventStream has to act on the pushed event.
                buyBoxButton.onClick
                   .subscribe(backing.gameObject, _ => 
                      eventStream.push(ScreenEventBuyBoxClicked.instance));
                
                backing.buySupriseBoxBinding.boxPriceText.text = lotteryBoxPrice.ToString();

                // The panel and its delayed controls start off, so isActive reads false until the
                // first showAnimated call finishes its scale tween.
                backing.buySupriseBoxBinding.gameObject.SetActive(false);
                
                backing.buySupriseBoxBinding.delayStuff.SetActive(false);
                
                // A copy of the box's rest position, kept while tweens move the box.
                stopAnimationPosition = backing.buySupriseBoxBinding.boxGameObject.transform.localPosition;
                
                backing.buySupriseBoxBinding.closeButton.onClick
                       .subscribe(backing.gameObject, _ => hideAnimated());
            }
            
            
            /// <summary>
            /// True only from the end of showAnimated's scale tween until hideAnimated finishes or
            /// another show starts, because both of those switch delayStuff off.
            /// </summary>
            public bool isActive => backing.buySupriseBoxBinding.delayStuff.activeSelf;
            
            private UIClickForwarder buyBoxButton => backing.buySupriseBoxBinding.buyBoxButton;
            
            public void showAnimated(Transform startAnimationPositionParam, bool isNextBoxFree) {
                backing.buySupriseBoxBinding.gameObject.SetActive(true);
                // With a price of 50, the text reads "50", or "Free!" when isNextBoxFree is set.
                backing.buySupriseBoxBinding.boxPriceText.text = isNextBoxFree ? "Free!" : lotteryBoxPrice.ToString();

                backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);

                // Puts the box back at its rest position, wherever an earlier tween left it.
                backing.buySupriseBoxBinding.boxGameObject.transform.localPosition =
                    stopAnimationPosition;
                
                backing.buySupriseBoxBinding.boxGameObject.transform.localScale = Vector3.one;
                // From() makes the box start at the given transform's local position and end at
                // the rest position restored just above, over one second.
                backing.buySupriseBoxBinding.boxGameObject.transform
                       .DOLocalMove(startAnimationPositionParam.localPosition, 1f)
                       .From();
                
                // Runs alongside the move, growing the box from 0.11 to full size; delayStuff
                // appears only when this tween completes, so the controls show after the box
                // arrives.
                backing.buySupriseBoxBinding.boxGameObject.transform
                  .DOScale(Vector3.one *0.11f, 1f)
                  .From()
                  .OnComplete(() => {
                   backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(true);
               });
            }

            private void hideAnimated() {
                var d = .25f;
                // Shrinks the whole binding, not just the box, to zero over 0.25 seconds.
                backing.buySupriseBoxBinding.transform.DOScale(Vector3.zero, d)
                    .OnComplete(() => {
                        backing.buySupriseBoxBinding.gameObject.SetActive(false);
                        backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
                        // Restores full scale after hiding; without this, the next showAnimated
                        // would activate a panel still scaled to zero.
                        backing.buySupriseBoxBinding.transform.localScale = Vector3.one;
                        eventStream.push(ScreenEventBackClicked.default_);
                    });
            }
        }

        /// <summary>
        /// The returned future completes with true if Yes is pressed and false if No is pressed;
        /// the caller decides what to do with the answer.
        /// </summary>
        public static Future<bool> notEnoughCoinsDialog(DialogFactory dialogFactory) {
            Promise<bool> promise;
            var future = Future<bool>.async(out promise);

            var yes = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonColor.GREEN),
                new ModalDialog.BA_Code(() => promise.complete(true)));
            
            var no = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonColor.ORANGE),
                new ModalDialog.BA_Code(() => promise.complete(false)));
            
            dialogFactory.createQuestion("Not enough coins.\nDo you want to buy more?", yes, no);
            return future;
        }
        
        public static Future<bool> notEnoughCoinsInfo(DialogFactory dialogFactory) {
            Promise<bool> promise;
            var future = Future<bool>.async(out promise);
            
            var closeAction = new ModalDialog.BA_Code(() => {
                promise.complete(true);
            });

            var closeToNextScreen = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonColor.GREEN),
                closeAction);

            // closeAction is passed both as the Close button's action and as a separate final
            // argument, and in either role it completes the future with true.
            ModalDialog.run(
                "Not enough coins.",
                F.thiz<ModalDialog.ButtonData, ModalDialog.ButtonData>(closeToNextScreen),
                dialogFactory.pool, closeAction);
            
            return future;
        }
    }
}
