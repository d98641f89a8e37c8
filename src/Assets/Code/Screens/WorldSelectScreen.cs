/*
 * Builds the world selection screen: the constructor clones a template world button into the grid
 * once per world and forwards each clone's click as that world on worldClick. Controller scrolling
 * is switched on only while the screen is entered and the scroll rect's content fits horizontally,
 * by zipping a local flag with that condition. An optional mini-games world is created in the same
 * grid, and its bounce tween plays on enter and pauses on disable. Dispose releases the forwarder
 * and its subscription, which the tracker holds.
 */
using System;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.tinylabproductions.TLPLib.dispose;
using DG.Tweening;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using System.Collections.Immutable;


namespace Assets.Code.Screens
{
    public class WorldSelectScreen : ScreenBehaviour
    {
        [SerializeField, NotNull] GameObject grid;
        [SerializeField, NotNull] WorldButton button;
        /// <summary>
        /// Hidden by disableNoAds; nothing else in this class touches these objects.
        /// </summary>
        [SerializeField, NotNull] GameObject[] noAdsObjectsToDisable;
        [SerializeField, NotNull] UIClickForwarder buyAll;

        [SerializeField, NotNull] ControllerScrollingGameObject controllerScrolling;
        [SerializeField, NotNull] CustomScrollRect customScrollRect;

        public new class Init : DefaultScreen, IHasBuyWholeGameButton, IDisposable
        {
            readonly WorldSelectScreen backing;
            /// <summary>
            /// Owns the controller-scrolling subscription and forwarder so Dispose can release both
            /// together.
            /// </summary>
            readonly DisposableTracker tracker = new DisposableTracker();

            /// <summary>
            /// Set true in onEnter and false in disable; starting false keeps scrolling off until
            /// the screen is first entered.
            /// </summary>
            readonly IRxRef<bool>
                controllerScrollingEnabled = RxRef.a(false);

            public UIClickForwarder buyAllContent => backing.buyAll;

            public bool buyAllContentActive
            {
                get => buyAllContent.gameObject.activeSelf;
                set => buyAllContent.gameObject.SetActive(value);
            }

            /// <summary>
            /// Always false, so callers through IHasBuyWholeGameButton are told this button has no
            /// price.
            /// </summary>
            public bool buyAllContentHasPrice => false;

            readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
            public Observable<WorldModel> worldClick => _worldClick;

            /// <summary>
            /// None when no mini-games world function was supplied; otherwise a tween that is
            /// paused at creation and only runs after onEnter.
            /// </summary>
            readonly Option<Tweener> miniGamesWorldAnimation;

            public Init(
                WorldSelectScreen backing,
                ImmutableArray<WorldModel> worlds,
                Camera canvasCamera,
                IRxVal<ScreenPosition> mouse,
                Option<Assets.Code.Init.ScreensInitPart.CreateMiniGamesWorldFn> createMiniGamesWorldFn,
                CarMaterialFactory carMaterialFactory
            ) : base(enums.ScreensEnum.WorldSelect)
            {
                this.backing = backing;
                var fwd = new ControllerScrollingGameObject.Init(
                    backing.controllerScrolling, canvasCamera, mouse, backing.customScrollRect.some()
                );
                // Scrolling input is enabled only when both values are true; for example, an
                // entered screen whose content does not fit gives false.
                controllerScrollingEnabled.zip(backing.customScrollRect.contentFitsHorizontal, F.and2)
                    .subscribe(tracker, fwd.setEnabled);
                tracker.track(fwd);

                // Item _1 of the function's result supplies the element to bounce, and the tween
                // is paused immediately after creation.
                miniGamesWorldAnimation = createMiniGamesWorldFn
                    .map(fn =>
                        WorldButton.Init.createWorldBounceAnimation(
                            fn(backing.grid.transform)._1.innerElement
                        ).Pause());

                for (int i = 0; i < worlds.Length; i++)
                {
                    // Passing false keeps the clone's local layout under the grid instead of
                    // preserving the template's world position.
                    var createdWorld =  UnityEngine.Object.Instantiate(backing.button, backing.grid.transform, false);
                    createdWorld.gameObject.SetActive(true);
                    // Copied into a per-iteration local so each click handler pushes its own
                    // world; capturing i would give every handler the loop's final value.
                    var currentWorld = worlds[i];
                    var worldButton = new WorldButton.Init(
                        createdWorld, currentWorld, i + 1, carMaterialFactory);
                    // This subscription is tied to the backing object's lifetime, not to the
                    // tracker, so Dispose does not end it.
                    worldButton.onClick
                        .subscribe(backing.gameObject, _ => _worldClick.push(currentWorld));
                }
                
                // The template is hidden only after cloning; each clone was activated explicitly,
                // so they stay visible.
                backing.button.gameObject.SetActive(false);
            }

            public override void onEnter()
            {
                base.onEnter();
                controllerScrollingEnabled.value = true;
                foreach (var tween in miniGamesWorldAnimation) tween.Play();
            }

            public override void disable()
            {
                // Scrolling and the tween are stopped before base.disable runs.
                controllerScrollingEnabled.value = false;
                foreach (var tween in miniGamesWorldAnimation) tween.Pause();
                base.disable();
            }

            public void disableNoAds()
            {
                foreach (var go in backing.noAdsObjectsToDisable) go.SetActive(false);
            }

            public void Dispose() => tracker.Dispose();

            public override GameObject gameObject => backing.gameObject;
        }
    }
}
