/*
 * Displays the player's coin total and counts it up or down toward new values. Init wraps the
 * serialized view, exposes buy-button clicks and the icon position, and toggles the plus icon from
 * a reactive flag. It also mirrors an internal displayed-count ref into the label. Each change of
 * the source value starts tweenCoins, which moves the displayed count toward the target frame by
 * frame.
 */
using System;
using com.tinylabproductions.TLPLib.Components.dispose;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
    public class GameCoinsView : MonoBehaviour {
        [SerializeField] private RectTransform icon;
        [SerializeField] private Text currencyText;
        [SerializeField] private com.tinylabproductions.TLPLib.Components.UIClickForwarder buyCoins;
        [SerializeField] private GameObject plusIcon;

        public class Init {
            private readonly GameCoinsView backing;
            public readonly com.tinylabproductions.TLPLib.Reactive.IObservable<Unit> onBuyCoinsClicked;
            public Vector3 iconPosition => backing.icon.position;
            public void setActive(bool active) => backing.gameObject.SetActive(active);

            /// <summary>
            /// Kept separate from viewCoins so the label shows the intermediate counted values
            /// instead of jumping straight to the target.
            /// </summary>
            private readonly RxRef<int> currentCoinsDisplayed = new RxRef<int>(0);

            public Init(GameCoinsView backing, IRxVal<int> viewCoins,  IRxVal<bool> showPlusIcon) {
                this.backing = backing;
                onBuyCoinsClicked = backing.buyCoins.uiClick();
                showPlusIcon.subscribe(backing.gameObject, backing.plusIcon.SetActive);
                // Seeded with the current total so the first count starts from it rather than from
                // 0.
                currentCoinsDisplayed.value = viewCoins.value;

                currentCoinsDisplayed
                    .subscribe(backing.gameObject, val => backing.currencyText.text = val.ToString());

                // The subscription's lifetime is tied to the view's GameObject through its
                // disposable tracker.
                viewCoins.bind(backing.gameObject.asDisposableTracker(), targetAmount => tweenCoins(currentCoinsDisplayed, targetAmount, 2.seconds()));
            }
        }

        private GameCoinsView() { }
        
        /// <summary>
        /// Each frame, progress grows by deltaTime/duration, and the value is Lerp-ed from the
        /// starting amount and truncated to an int. Mathf.Lerp clamps at 1, so the target is
        /// reached exactly. For example, going from 100 to 200 over 2 s gives 125 after 0.5 s. The
        /// callback returns false once the displayed value equals the target.
        /// </summary>
        public static Coroutine tweenCoins(Ref<int> currentCoinsDisplayed, int targetAmount, Duration duration) {
            var coinAmountStart = currentCoinsDisplayed.value;
            var durationS = duration.seconds;
            var animationProgress = 0f;

            return ASync.EveryFrame((() => {
                if (currentCoinsDisplayed.value == targetAmount) {
                    return false;
                }

                animationProgress += Time.deltaTime / durationS;
                currentCoinsDisplayed.value = (int) Mathf.Lerp(coinAmountStart, targetAmount, animationProgress);
                return true;
            }));
        }
    }
}
