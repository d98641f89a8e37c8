/*
 * Runs a repeating four-phase cycle, Day, DayToNight, Night, NightToDay and back to Day, by
 * scheduling each next state with a delayed callback. Entering a state starts the creature
 * spawners set to run on it, kills creatures of spawners configured for it, plays the transition
 * tweens during the two transition phases and schedules the following state. Transition tween
 * managers are added and removed as DayCycleTransitions instances come and go. Disposing stops
 * every tracked tween and cancels the pending state change.
 */
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Reactive;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using com.tinylabproductions.TLPLib.unity_serialization;

namespace Code.Blocks {
  public class DayCycle : IDisposable {
    public enum DayCycleState : byte { Day, DayToNight, Night, NightToDay }

    [Serializable]
    public class DayCycleStateOption : UnityOption<DayCycleState> {}

    private readonly IDisposableTracker tracker = new DisposableTracker();

    public DayCycle(
      float dayDuration, float nightDuration, float transitionDuration, CreatureSpawner[] creatureSpawners,
      BlockGridManager manager, ActiveInstanceTracker<DayCycleTransitions> instances
    ) {
      TweenManager initiateTransitionTweenManager(DayCycleTransitions transitions) {
        var tweenManager = transitions.funTweenManager.manager;
        // One unit of tween time is stretched to transitionDuration seconds, e.g. 4 gives
        // timescale 0.25; a duration of 0 gives an infinite timescale.
        tweenManager.timescale = 1f / transitionDuration;
        return tweenManager;
      }

      var transitionsMap = new Dictionary<DayCycleTransitions, TweenManager>();
      instances.track(
        tracker,
        transition => transitionsMap.Add(transition, initiateTransitionTweenManager(transition)),
        transition => {
          // An instance that was never registered is logged as an error instead of throwing.
          if (transitionsMap.TryGetValue(transition, out var tweenManager)) {
            tweenManager.stop();
            transitionsMap.Remove(transition);
          }
          else Log.d.error("Tried to remove an unknown DayCycleTransitions", transition);
        }
      );

      // Starts as an empty disposable so disposing before any scheduling is harmless; each
      // goToState replaces it, so only the latest pending delay is cancelled.
      IDisposable stateCoroutine = F.emptyDisposable;

      tracker.track(new Subscription(() => {
        foreach (var kv in transitionsMap) kv.Value.stop();
        stateCoroutine.Dispose();
      }));

      var currentState = DayCycleState.Day;

      void goToState(DayCycleState nextState, float duration) =>
        stateCoroutine = ASync.WithDelay(duration, () => updateState(nextState));

      void updateState(DayCycleState state) {
        foreach (var spawner in creatureSpawners) {
          // Spawners get a getter rather than a value so they see later states, but currentState
          // is only updated at the end of this method, so during this call it still returns the
          // previous state.
          if (spawner.runOn == state) spawner.start(() => currentState, manager);
          // A state listed twice in killUponState kills the creatures twice.
          foreach (var stateToKillAt in spawner.killUponState.value) {
            if (stateToKillAt == state) {
              spawner.killCreatures();
            }
          }
        }

        switch (state) {
          case DayCycleState.DayToNight:
            // The same tweens run with true when night falls and with false when day returns.
            foreach (var kv in transitionsMap) kv.Value.play(true);
            goToState(DayCycleState.Night, transitionDuration);
            break;
          case DayCycleState.NightToDay:
            foreach (var kv in transitionsMap) kv.Value.play(false);
            goToState(DayCycleState.Day, transitionDuration);
            break;
          case DayCycleState.Day:
            goToState(DayCycleState.DayToNight, dayDuration);
            break;
          case DayCycleState.Night:
            goToState(DayCycleState.NightToDay, nightDuration);
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }

        currentState = state;
      }

      // Construction enters Day at once, so Day spawners start immediately and dusk begins after
      // dayDuration.
      updateState(DayCycleState.Day);
    }

    public void Dispose() => tracker.Dispose();
  }
}
