/*
 * Drives a 2D creature through a random idle/walk cycle with Spine animations. stateController
 * acts on the current state and, through animationTransition, schedules one delayed switch to a
 * random Idle or Walking state, which re-enters stateController. Walking runs a per-frame
 * coroutine setting horizontal velocity. hit and die cancel pending work first; hit plays its
 * animation and rejoins the cycle after hitDuration, while die schedules nothing further.
 */
using System;
using System.Collections;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using F = com.tinylabproductions.TLPLib.Functional.F;

namespace Code.Blocks
{
  public class SimpleStateAgent : MonoBehaviour, IMB_Start, IMB_OnDisable {
    [SerializeField, NotNull]
    Rigidbody2D body;

    [SerializeField, NotNull]
    Spine.Unity.SkeletonAnimation spineAnimation;

    [SerializeField]
    FRange stateTime = new FRange(1.0f, 5.0f);
    [SerializeField]
    float moveSpeed = 10f;

    [SerializeField]
    StateAnimation[] stateAnimations;

    [SerializeField]
    float hitDuration = 0.5f;

    IDisposable _transition = F.emptyDisposable;
    Option<Coroutine> maybeWalking = Option<Coroutine>.None;

    [Inspect, ReadOnly]
    State _state = State.Idle;

    /// <summary>
    /// Static, so all agents share one generator; each ref call advances it.
    /// </summary>
    static Rng rng = Rng.now;
    public void Start() => stateController();
    public void OnDisable() => stop();

    [UsedImplicitly]
    public void stop() {
      // Cancels the pending state change and the walk loop, zeroing its horizontal speed; the state
      // itself is kept, so resume continues from it.
      _transition.Dispose();
      foreach (var walking in maybeWalking)
        StopCoroutine(walking);
      if (_state == State.Walking) body.velocity = body.velocity.withX(0f);
    }

    [UsedImplicitly]
    public void resume() => stateController();

    [UsedImplicitly]
    public void die() {
      stop();
      _state = State.Die;
      stateController();
    }
    
    [UsedImplicitly]
    public void hit() {
      stop();
      _state = State.Hit;
      stateController();
    }

    void stateController() {
      // Drawn on every call, though only Idle and Walking use it.
      var randDuration = rng.nextFloatInRange(stateTime, ref rng);
      switch (_state) {
        case State.Idle:
          animationTransition(randDuration);
          break;
        case State.Walking:
          walk(getRandomDirection());
          animationTransition(randDuration);
          break;
        // No transition is scheduled, so the agent stays in Die.
        case State.Die:
          handleAnimation();
          break; // stop() called
        case State.Hit:
          handleAnimation();
          animationTransition(hitDuration);
          break;
        default:
          Log.d.error("No such state exists");
          break;
      }
    }

    void animationTransition(float duration) {
      // Disposing first keeps at most one pending switch.
      _transition.Dispose();
      _transition = ASync.WithDelay(duration, () => {
        _state = getRandomState();
        handleAnimation();
        stateController();
      }, this);
    }

    void handleAnimation() {
      // The last entry matching the state wins; with no match the animation is left as it was.
      foreach (var anim in stateAnimations) {
        if (!anim.state.Equals(_state))
          continue;
        spineAnimation.AnimationName = anim.name;
        spineAnimation.timeScale = anim.timeScale;
      }
    }

    /// <summary>
    /// Even odds of Idle or Walking; Die and Hit are entered only via die and hit.
    /// </summary>
    static State getRandomState() => rng.nextBool(ref rng) ? State.Idle : State.Walking;

    static Vector2 getRandomDirection() => rng.nextBool(ref rng) ? Vector2.left : Vector2.right;

    private void walk(Vector2 direction) {
      foreach (var walking in maybeWalking)
        StopCoroutine(walking);

      maybeWalking = StartCoroutine(walking(direction)).some();

      // Mirrors the skeleton: rotation 0 faces left, 180 degrees about Y faces right.
      if (direction == Vector2.left)
        spineAnimation.transform.rotation = Quaternion.Euler(0, 0, 0);
      else if (direction == Vector2.right)
        spineAnimation.transform.rotation = Quaternion.Euler(0, 180, 0);
    }

    IEnumerator walking(Vector2 direction) {
      // Ends on its own once a later switch leaves Walking, then zeroes X velocity; StopCoroutine
      // skips that zeroing, which is why stop does it itself.
      while (_state == State.Walking) {
        body.velocity = body.velocity.withX(moveSpeed * direction.x);
        yield return null;
      }
      body.velocity = body.velocity.withX(0f);
    }

    enum State : byte {
      Idle, Walking, Die, Hit
    }

    [System.Serializable]
    struct StateAnimation {
      public State state;
      public string name;
      public float timeScale;
    }
  }
}
