/*
 * Moves a shared integer one unit at a time toward a target, spreading the steps evenly over a
 * duration. update is meant to be called each frame. It raises ping for each step and raises done
 * when the value matches the target.
 */
using System;
using com.tinylabproductions.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Currency {
    public class TimerData {
        public event Action ping;
        public event Action done;
        private readonly int target;
        private readonly float rate;
        private readonly Ref<int> currentValue;
        private float delta;

        public TimerData(Ref<int> currentValue, int target, float timerDuration = 2f) {
            this.currentValue = currentValue;
            this.target = target;
            this.delta = 0f;
            // This is the number of seconds per one-unit step. For example, going from 10 to 0
            // over 2 s gives 0.2. Equal start and target means a division by zero in float, giving
            // infinity.
            this.rate = timerDuration / Mathf.Abs(currentValue.value - target);
        } 

        /// <returns>Return true when done</returns>
        public bool update() {
            // done is raised on every call made after the target is reached, not only the first.
            if (currentValue.value == target) {
                done?.Invoke();
                return true;
            }

            delta += Time.deltaTime;

            // Several steps can happen in one frame when deltaTime exceeds rate, and the leftover
            // time carries over to the next call.
            while (delta > rate && currentValue.value != target) {
                ping?.Invoke();
                currentValue.value += Math.Sign(target - currentValue.value);
                delta -= rate;
            }

            return false;
        }
    }
}
