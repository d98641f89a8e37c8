/*
 * Drives a flying car that moves forward on its own, climbs or dives with the drive mode, and
 * fires projectiles on a cooldown that depends on speed. The weapon level (the index into
 * projectiles) and health are kept in player prefs. They carry over only when the level being
 * played is one above the last played level; otherwise the weapon resets. upgradeDragon and
 * downgradeDragon change the weapon level and the number of visible shields, and setActiveShields
 * turns that number into active shield objects. Each physics update ramps both speeds, sets the
 * body velocity and, once the cooldown runs out, spawns the current projectile through
 * shootProjectile.
 */
using System;
using AdvancedInspector;
using Assets.Code.Models;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars {
  public class DragonCar : BaseCar, IMB_Start, ICarUsingLevelNumber {

    #region Unity hooks

    [SerializeField] float verticalSpeedMin = 15f;
    [SerializeField] float verticalSpeedMax = 50f;
    [SerializeField] float verticalSpeedChangeRate = 10f;

    [SerializeField] float forwardSpeedMin = 10f;
    [SerializeField] float forwardSpeedMax = 25f;
    [SerializeField] float forwardSpeedChangeRate = 5f;

    /// <summary>
    /// Lower bound on the fire cooldown, so the speed-scaled cooldown never drops below this value.
    /// </summary>
    [SerializeField][Range(0f, 1f)] float fireCooldownBySpeedCap = .25f;

    [SerializeField, NotNull]
    CarProjectileBinding[] projectiles;
    [SerializeField, NotNull]
    ParticleSystem prefireParticles;
    [Serializable]
    struct Shield {
      [NotNull] public GameObject shield;
      /// <summary>
      /// upgradeDragon adds a shield when the weapon index reaches enableFromBulletLevel - 1; for
      /// example, a value of 3 adds it at index 2.
      /// </summary>
      public uint enableFromBulletLevel;
    }
    [SerializeField, NotNull]
    Shield[] shields;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] evtAfterFullUpgrade = CodeEvent.empty;

    #endregion

    #region Setup

    PrefVal<uint> prevPlayedLevelNumber;
    PrefVal<uint> currentProjectileIndex;
    public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get { return F.some((ICarUsingLevelNumber)this); } }

    /// <summary>
    /// Number of leading entries of shields that are shown; upgradeShield caps it at
    /// maxAmmountOfShields.
    /// </summary>
    uint currentAmmountOfShields;
    uint maxProjectileIndex;
    uint maxAmmountOfShields;

    /// <summary>
    /// Seconds until the next shot; a shot fires once this falls below zero.
    /// </summary>
    float currentCooldown;
    float currentVerticalSpeed;
    float currentForwardSpeed;
    PrefVal<uint> currentHealth;
    Option<Transform> carSpritesShootPosition = Option<Transform>.None;

    public void setMovingActive(bool active) { isAutoMoving = active; }
    public void Start() {
      maxProjectileIndex = (uint)(projectiles.Length - 1);
      maxAmmountOfShields = (uint) shields.Length;
      currentVerticalSpeed = verticalSpeedMin;
      currentForwardSpeed = forwardSpeedMin;
      // Uses the spawn point from the player car sprites' DragonShootPositionBinding when both
      // exist; otherwise shootProjectile falls back to each binding's shotPosition.
      carSpritesShootPosition = maybePlayerCar
        .flatMap(a => a.sprites.GetComponentOption<DragonShootPositionBinding>())
        .map(a => a.shootPosition);
    }

    bool isAutoMoving = true;

    public void init(
      bool realPlayer, Option<WorldBinding.PlayerHp> startingHealth, Option<CarInitData> carInitData,
      [NotNull] LevelNumber levelNumber
    ) {
      base.init(realPlayer, startingHealth, carInitData);

      // These prefs persist across levels; the checks below decide whether the saved values are
      // reused.
      prevPlayedLevelNumber = PrefVal.player.uinteger("prevPlayedLevelNumber", 0);
      currentProjectileIndex = PrefVal.player.uinteger("currentProjectileIndex", 0);

      // When no saved value exists, the default is the starting hp, or 1 if none was given.
      currentHealth = PrefVal.player.uinteger(
        "currentHealth", startingHealth.fold(() => 1u, hp => hp.hp)
      );
      var initialHealthSet = false;
      // On a consecutive level (for example, last played 4 and now 5), the saved health is
      // restored into the health model. Any other level number, including a replay, sets the
      // weapon back to the first projectile.
      if (levelNumber.value == prevPlayedLevelNumber.value + 1) {
        initialHealthSet = true;
        foreach (var hp in healthOpt)
          hp.currentHealth.value = currentHealth.value;
      }
      else {
        currentProjectileIndex.value = 0;
      }

      // Stored after the comparison so the next init compares against this level.
      prevPlayedLevelNumber.value = (uint) levelNumber.value;

      // Writes every later health change to the pref so it can be restored on the next consecutive
      // level.
      foreach (var hp in healthOpt)
      hp.currentHealth.subscribe(gameObject, u => { if (!initialHealthSet) currentHealth.value = u; });

      // The lambda captures this local, so values delivered while it was still true were not
      // written back; clearing it now lets later changes through.
      initialHealthSet = false;
    }

    #endregion

    #region Management

    void upgradeShield() {
      if (currentAmmountOfShields < maxAmmountOfShields) {
        currentAmmountOfShields++;
      }
    }

    void downgradeShield() {
      currentAmmountOfShields--;
      setActiveShields();
    }

    /// <summary>
    /// Shows shield i when i + 1 &lt;= count; for example, a count of 2 out of 3 shows indices 0
    /// and 1 and hides 2.
    /// </summary>
    void setActiveShields() {
      var lCurrentAmmountOfShields = currentAmmountOfShields;
      for (var i = 0; i < maxAmmountOfShields; i++) {
        shields[i].shield.SetActive(i + 1 <= lCurrentAmmountOfShields);
      }
    }

    [UsedImplicitly]
    public void upgradeDragon() {
      if (currentProjectileIndex.value < maxProjectileIndex){
        currentProjectileIndex.value++;
      } else {
        // Things that happen after maximum gun level has been reached.
        evtAfterFullUpgrade.invoke();
      }

      // Compares against the index after the upgrade, so shields tied to the new level are added.
      foreach (var shield in shields) {
        if (currentProjectileIndex.value == shield.enableFromBulletLevel - 1) {
          upgradeShield();
        }
      }

      setActiveShields();
    }

    [UsedImplicitly]
    public void downgradeDragon() {
      // Damage removes shields first but keeps the last one; only after that does it lower the
      // weapon index and drop forward speed to the minimum.
      if (currentAmmountOfShields > 1) {
        downgradeShield();
      }
      else if (currentProjectileIndex.value != 0){
        currentProjectileIndex.value--;
        currentForwardSpeed = forwardSpeedMin;
      }
    }

    [UsedImplicitly]
    public void reduceForwardSpeed() {
      currentForwardSpeed = forwardSpeedMin;
    }

    #endregion

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt) {
      // A change of drive mode restarts the climb or dive at minimum speed, while holding the same
      // mode ramps it up. For example, a rate of 10 at 0.02 s per step adds 0.2, so going from 15
      // to 50 takes 3.5 s.
      if (driveMode != lastDriveMode) {
        currentVerticalSpeed = verticalSpeedMin;
      }
      else {
        currentVerticalSpeed = Mathf.Clamp(
          currentVerticalSpeed + verticalSpeedChangeRate * Time.deltaTime,
          verticalSpeedMin,
          verticalSpeedMax
        );
      }

      var vy = 0f;
      // Any other drive mode gives zero vertical speed.
      if (driveMode == DriveMode.AccelerateForward) vy = currentVerticalSpeed;
      if (driveMode == DriveMode.AccelerateBackward) vy = -currentVerticalSpeed;

      // While auto-moving, forward speed ramps the same way; when stopped it stays at the minimum
      // and the x velocity is zero.
      currentForwardSpeed = isAutoMoving
        ? Mathf.Clamp(
          currentForwardSpeed + forwardSpeedChangeRate * Time.deltaTime,
          forwardSpeedMin,
          forwardSpeedMax
        )
        : forwardSpeedMin;
      body.velocity = new Vector2(
        isAutoMoving ? currentForwardSpeed : 0f,
        vy
      );

      // Worked example with the default range of 10 to 25: at speed 17.5, t = 0.5, so a
      // fireCooldown of 1 gives 0.5. At full speed t = 0 and the cap of 0.25 applies.
      if (currentCooldown < 0) {
        var binding = projectiles[currentProjectileIndex.value];
        shootProjectile(binding, this);
        // Lerp speed to a value between 0 and 1 and use that value to set the cooldown by speed
        var t = 1 - ((currentForwardSpeed - forwardSpeedMin) / (forwardSpeedMax - forwardSpeedMin));
        // When fireCooldown times t is above the cap, the cooldown becomes fireCooldown times t;
        // otherwise it becomes the cap.
        currentCooldown = (binding.fireCooldown * t) > fireCooldownBySpeedCap ? binding.fireCooldown * t : fireCooldownBySpeedCap;
      }

      currentCooldown -= Time.deltaTime;
    }

    #region Utils

    void shootProjectile([NotNull] CarProjectileBinding binding, [NotNull] BaseCar car) {
      if (binding.particles)
        binding.particles.Play(true);

      // The shot travels along the binding's shotPosition right axis, and the car is pushed the
      // opposite way.
      var rightVec = binding.shotPosition.right;

      // Push back
      car.body.AddForce(
        -rightVec * binding.pushBackForce,
        ForceMode2D.Impulse
      );

      // When present, the sprite shoot position replaces the binding's shotPosition as the spawn
      // point and also moves the prefire particles there.
      var position = (carSpritesShootPosition.isSome ? carSpritesShootPosition.get : binding.shotPosition).position;
      foreach (var shootPosition in carSpritesShootPosition)
        prefireParticles.transform.position = shootPosition.position;

      var p = Instantiate(binding.projectilePrefab, position, Quaternion.identity);

      // Inherit car velocity
      if (binding.inheritCarVelocity) {
        // Copying the car's velocity before the impulse makes the fire force add on top of the
        // car's motion.
        p.body.velocity = car.body.velocity;
      }

      // Apply force
      var force = rightVec * binding.fireForce;
      p.body.AddForce(force, ForceMode2D.Impulse);
    }

    #endregion
  }
}
