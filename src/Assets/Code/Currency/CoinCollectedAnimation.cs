/*
 * Places a floating "+N" label where a coin was collected and builds a tween that raises it while
 * fading it out. The caller starts the returned timeline builder.
 */
using System;
using System.Runtime.CompilerServices;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
    [Serializable] public class CoinCollectedAnimationPrefab : TagPrefab<CoinCollectedAnimation>{}
    public class CoinCollectedAnimation : MonoBehaviour {
        [SerializeField, NotNull]
        private Text _text;

        /// <summary>
        /// Text and position are set immediately, and both tweens run in parallel over
        /// animationDuration seconds. For example, a label spawned at y=3 ends at y=10 with alpha
        /// 0.
        /// </summary>
        public TweenTimeline.Builder showAnimation(Vector3 spawnIn, uint coinValue, float animationDuration) {
            _text.text = $"+{coinValue}";
            transform.position = spawnIn;
            var currentTransPos = transform.position;
            // withY keeps x and z and raises only the y coordinate, by 7 world units.
            var upTransform =  transform.position.withY(currentTransPos.y + 7f);
            var moveUp = Tweener.tweenPosition(transform, upTransform, Eases.quadOut, animationDuration);
            var fadeTween = Tweener.tweenColorAlpha(_text, 1f, 0f, Eases.circularIn, animationDuration);
            return TweenTimeline.parallel(moveUp, fadeTween);
        }
    }
}
