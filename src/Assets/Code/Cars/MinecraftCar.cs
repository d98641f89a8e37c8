/*
 * Extends the car with water handling, a press-to-jump control and on-screen arrows that point to
 * collectables and to the finish. init builds two water flags from the top and bottom floaters.
 * When a finish-tagged object exists, it also creates one arrow per collectable plus a hidden
 * finish arrow. These arrows are re-aimed every frame until all items are collected, after which
 * only the finish arrow is aimed. toggleJump flips the jumpHeld state, which updatePhysicsInner
 * reads to apply buoyancy and a one-time surfacing jump before the base car physics; subscriptions
 * go into tracker, which OnDestroy disposes.
 */
using System.Linq;
using Assets.Code.Utils;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.validations;
using com.tinylabproductions.TLPLib.Reactive;
using unity_setting_handles;

namespace Assets.Code.Cars {
  public class MinecraftCar : Car, IMB_OnDestroy {
    /// <summary>
    /// Distance bands that setAlpha uses to fade arrows: the far band runs from
    /// startedTrackingTargetDistance to targetTrackedDistance, and the near band from
    /// insideTargetDistance to targetTrackedDistance.
    /// </summary>
    [SerializeField]
    float startedTrackingTargetDistance = 500;
    [SerializeField]
    float targetTrackedDistance = 25f;
    [SerializeField]
    float insideTargetDistance = 10f;
    /// <summary>
    /// Distance from the car, along the line to the target, at which each arrow is placed.
    /// </summary>
    [SerializeField]
    float arrowDistanceFromCar = 10f;
    [SerializeField] float _buoyancyForce = 35f;
    [SerializeField] float _jumpForceInWaterMultiplier = .75f;
    [SerializeField] float _keepUpwardsForce = 600f;
    [SerializeField] float timeBetweenJumps = 1f;
    [SerializeField, Tooltip("Time to allow jumping after not touching the ground anymore.")]
    float additionalJumpTime = .3f;
    public float jumpForce;
    [SerializeField, NotNull] DirectionPointerBinding.DirectionPointerBindingPrefab directionPointer;

    [SerializeField, NotNull, NonEmpty] Assets.Code.Utils.WaterFloatBoat[] _topFloaters;
    [SerializeField, NotNull, NonEmpty] Assets.Code.Utils.WaterFloatBoat[] _bottomFloaters;
    /// <summary>
    /// Flipped by toggleJump; while it is true, updatePhysicsInner applies water forces.
    /// </summary>
    readonly IRxRef<bool> jumpHeld = new RxRef<bool>(false);
    /// <summary>
    /// A jump is allowed only if one of these colliders touched something within
    /// additionalJumpTime.
    /// </summary>
    [SerializeField, NotNull]
    CarJumpColliderReference[] references = F.emptyArray<CarJumpColliderReference>();
    readonly DisposableTracker tracker = new DisposableTracker();

    #region State

    /// <summary>
    /// Pairs an arrow with its collectable and hides the arrow when the collectable's collected
    /// future completes. The subscription is tracked, so disposing the tracker cancels it.
    /// </summary>
    struct TargetingArrow {
      public readonly DirectionPointerBinding arrowBinding;
      public readonly ItemsToCollect.CollectableGameObject collectableGameObject;

      public TargetingArrow(
        IDisposableTracker tracker,
        [NotNull] DirectionPointerBinding arrowBinding,
        [NotNull] ItemsToCollect.CollectableGameObject collectableGameObject
      ) {
        this.arrowBinding = arrowBinding;
        this.collectableGameObject = collectableGameObject;
        tracker.track(
          collectableGameObject.collected.onCompleteCancellable(
            _ => arrowBinding.gameObject.SetActive(false)
          )
        );
      }
    }

    IRxVal<bool> topInWater;
    /// <summary>
    /// Set while the roof is under water with jump held and cleared by the surfacing jump, so that
    /// jump happens once per submersion.
    /// </summary>
    bool roofWasSubmergedInWater;
    IRxVal<bool> bottomInWater;
    /// <summary>
    /// Time.time before which a new jump is refused.
    /// </summary>
    float nextJumpAvailableAt;
    #endregion

    #region Setup

    public void OnDestroy() {
      tracker.Dispose();
    }

    /**
     * minecraftLevel must be non-null if this car is used in minecraft world, otherwise null.
     **/
    public void init(
      bool realPlayer, Option<WorldBinding.PlayerHp> startingHealth, Option<BaseCar.CarInitData> carInitData,
      [CanBeNull] MinecraftLevel minecraftLevel
    ) {
      // Each flag is built from its floaters' inWater values and starts as false.
      topInWater = _topFloaters.map(a => a.inWater).joinAll().toRxVal(false);
      bottomInWater = _bottomFloaters.map(a => a.inWater).joinAll().toRxVal(false);

      // minecraftLevel is read only inside this branch, which runs only when a finish-tagged
      // object exists.
      foreach (var finishGO in F.opt(GameObject.FindGameObjectWithTag(Tags.finish))) {
        var regularPointers = minecraftLevel.itemsToCollect.value.map(
          itemsToCollect => itemsToCollect.collectables.strict.Select(
            cgo => {
              // Arrows are children of the car body, so they move with it. An arrow whose
              // collectable has no GameObject yet stays unpositioned until the per-frame loop
              // places it.
              var pointer = Instantiate(directionPointer.prefab, body.transform);
              foreach (var go in cgo.goOpt)
                positionPointer(pointer, go);
              return new TargetingArrow(tracker, pointer, cgo);
            }
          )
        ).asEnum().flatten().ToList();
        var finishPointer = Instantiate(directionPointer.prefab, body.transform).tap(
          a => a.gameObject.SetActive(false)
        );

        // With no items to collect, an already completed future is used instead, so the finish
        // arrow turns on right away.
        var allCollected = minecraftLevel.itemsToCollect.value.fold<Future<Unit[]>>(
          () => Future<Unit[]>.successful(new[] { F.unit }),
          itc => itc.allItemsCollected.strict
        );
        tracker.track(allCollected.onCompleteCancellable(
          _ => finishPointer.gameObject.SetActive(true)
        ));

        // Tied to gameObject. Before completion, each arrow whose collectable still has a
        // GameObject is aimed; after completion, only the finish arrow is aimed.
        ASync.EveryFrame(
          gameObject, () => {
            if (allCollected.isCompleted) {
              positionPointer(finishPointer, finishGO);
            } else {
              foreach (var tracking in regularPointers)
              if (tracking.collectableGameObject.goOpt.isSome)
                positionPointer(tracking.arrowBinding, tracking.collectableGameObject.goOpt.__unsafeGetValue);
            }
            return true;
          }
        );
      }

      base.init(realPlayer, startingHealth, carInitData);
    }

    #endregion

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
      // With the roof under water, buoyancy pushes up each step. Once the roof clears but the
      // bottom is still wet, velocity is zeroed and a reduced jump is applied; for example,
      // jumpForce 1000 with 0.75 gives 750.
      if (jumpHeld.value) {
        if (topInWater.value) {
          body.AddForce(Vector2.up * _buoyancyForce);
          roofWasSubmergedInWater = true;
        } else if (bottomInWater.value && roofWasSubmergedInWater) {
          body.velocity = Vector2.zero;
          body.AddForce(Vector2.up * jumpForce * _jumpForceInWaterMultiplier);
          roofWasSubmergedInWater = false;
        }
      }

      base.updatePhysicsInner(driveMode, tilt, wheelsInAir);
    }

    // Toggles jump button state.
    public void toggleJump() {
      // Called on both press and release; a release only clears the state.
      jumpHeld.value = !jumpHeld.value;

      if (!jumpHeld.value) return;
      // The righting torque runs on every press, even while the jump itself is still on cooldown.
      keepUpwards();
      if (Time.time <= nextJumpAvailableAt) return;

      // Grace period: with additionalJumpTime at 0.3, a collider that last touched at 10.0 s
      // allows a jump until 10.3 s. The first match jumps and sets the next allowed time
      // timeBetweenJumps later.
      for (int i = 0; i < references.Length; i++) {
        if (references[i].lastCollisionTime >= Time.time - additionalJumpTime) {
          nextJumpAvailableAt = Time.time + timeBetweenJumps;
          var jump = jumpForce * (bottomInWater.value ? _jumpForceInWaterMultiplier : 1);
          // Zeroing velocity first makes the jump height independent of the current fall speed.
          body.velocity = Vector2.zero; body.AddForce(Vector2.up * jump); // jump!
          break;
        }
      }
    }

    void keepUpwards() {
      var transformUp = body.transform.up;
      // Acts only when the car is upside down, with the up vector below horizontal. The torque
      // sign follows up.x; for example, up = (0.7, -0.7) gives +_keepUpwardsForce.
      if (transformUp.y >= 0) return;

      var forceSign = Mathf.Sign(transformUp.x) * _keepUpwardsForce;
      body.AddTorque(forceSign);
    }

    #region Utils

    void positionPointer([NotNull] DirectionPointerBinding pointer, [NotNull] GameObject target) {
      var diff = body.transform.position - target.transform.position;
      // The lerp factor arrowDistanceFromCar / distance puts the arrow that far from the car
      // toward the target; for example, 10 / 100 = 0.1. Vector3.Lerp clamps the factor, so a
      // target closer than that gets the arrow placed on top of it.
      pointer.transform.position = Vector3.Lerp(
        body.transform.position, target.transform.position,
        arrowDistanceFromCar / diff.magnitude
      );
      // diff points from the target to the car, and its angle in degrees sets the arrow's Z
      // rotation.
      var rotation = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
      pointer.transform.eulerAngles = pointer.transform.eulerAngles.withZ(rotation);
      this.setAlpha(pointer, diff.magnitude);
    }

    void setAlpha(DirectionPointerBinding pointer, float distance) {
      // Both bands end at targetTrackedDistance, so the alpha switches bands there; with the
      // defaults, the far band spans 500 to 25 and the near band 10 to 25.
      var alpha = distance > targetTrackedDistance
        ? distance.remap01(new FRange(startedTrackingTargetDistance, targetTrackedDistance))
        : distance.remap01(new FRange(insideTargetDistance, targetTrackedDistance));
      pointer.setAlpha(alpha);
    }

    #endregion
  }
}
