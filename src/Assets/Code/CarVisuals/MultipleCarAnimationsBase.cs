/*
 * Picks and drives a Spine skeleton animation for a car on each update. When the car has gone
 * enough frames without wheel contact, it calls an in-air hook that does nothing unless
 * overridden, and it may swap in the in-air audio clip. Otherwise it chooses a ground animation by
 * comparing a speed value read from the car against per-entry thresholds, then sets that
 * animation's name and playback rate.
 */
using System;
using Assets.Code.Cars.assets;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.CarVisuals {
    public abstract class MultipleCarAnimationsBase : CarAnimationBase {
        [Serializable]
        public struct AnimationBasedOnSpeed {
            [SpineAnimation] public String animationName;
            public Boolean ignoreSpeedRatio;
            public Single speedThreshold;
            public Single speedRatio;
            public AudioClip audioClip;
        }

        /// <summary>
        /// <c>false</c> disables all changes to animation,
        /// <c>true</c> enables animation changes.
        /// By default animation changes are enabled.
        /// </summary>
        public Boolean isEnabled { get; set; } = true;

        [SerializeField]
        protected CarSprites.AnimatorSpeedType animatorSpeedType = CarSprites.AnimatorSpeedType.LeftWheelRotation;

        [SerializeField] protected Single animationMaxSpeed = 10000;
        [SerializeField] protected Single animationMinSpeed = -10000;

        [SerializeField, NotNull] protected SkeletonAnimation skeletonAnimation;

        /// <summary>
        /// Frame count of lastWheelCollision at or above which the car counts as airborne.
        /// </summary>
        [SerializeField] private Int32 framesToRegisterAirTime = 10;

        [SerializeField] private AudioClip inAirAnimationAudioClip;

        [SerializeField]
        [Help(
            HelpType.Info,
            "If set to true all audio clips in animations will be used (None disables the sound), otherwise fields will be ignored.")]
        private Boolean _enableCustomSoundsForAnimations;

        [SerializeField] private AnimationBasedOnSpeed[] animations;

        public override void inMenuUpdate() { }

        public override void update(
            BaseCar car, Option<CarAudioPlayer> maybeCarAudio,
            BaseCar.DriveMode driveMode, Int32 lastWheelCollision
        ) {
            if (!isEnabled) return;
            
            // With the default of 10, a value of 10 selects the air branch and 9 stays on the
            // ground.
            var isAirAnimation = lastWheelCollision >= framesToRegisterAirTime;

            if (isAirAnimation) {
                setInAirAnimation(car);
                if (_enableCustomSoundsForAnimations && maybeCarAudio.valueOut(out var carAudio))
                    carAudio.changeAudioClip(inAirAnimationAudioClip, false);
            }
            else {
                setGroundAnimation(car, maybeCarAudio);
            }
        }


        protected virtual void setInAirAnimation(BaseCar car) { }

        protected virtual void setGroundAnimation(BaseCar car, Option<CarAudioPlayer> maybeCarAudio) {
            // The array must be non-empty. The loop keeps the last entry whose threshold is at or
            // below the speed, and falls back to the first entry if none qualify. With thresholds
            // 0, 5 and 12 and a speed of 7, the second entry wins.
            var animation = animations[0];
            var animatorSpeedValue = CarAnimationSimple.animatorSpeed(animatorSpeedType, car);
            foreach (var anim in animations) {
                if (animatorSpeedValue >= anim.speedThreshold) {
                    animation = anim;
                }
            }

            // An ignoring entry keeps the current timeScale. Otherwise a speed of 7 and a ratio of
            // 0.5 give 3.5, clamped to the min/max range.
            var animationSpeed = animation.ignoreSpeedRatio
                ? skeletonAnimation.timeScale
                : Mathf.Clamp(animatorSpeedValue * animation.speedRatio, animationMinSpeed, animationMaxSpeed);

            skeletonAnimation.AnimationName = animation.animationName;
            skeletonAnimation.timeScale = animationSpeed;
            
            if (_enableCustomSoundsForAnimations && maybeCarAudio.valueOut(out var carAudio))
                carAudio.changeAudioClip(animation.audioClip, false);
        }
    }
}
