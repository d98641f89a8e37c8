/*
 * Drives a skateboard variant of Car: it replaces tilt input with angle-limited righting torque,
 * tracks railing contact per physics step, and chooses looping sounds from animation state
 * changes. init must run first, since it wires the left-wheel collisions that set railTag and
 * railingThisFrame, the trigger that reports obstacle hits, and the fixed-update countdown that
 * applies deferred sound stops. updatePhysicsInner publishes speed and railing each step, while
 * soundControl, given each state transition, plays one-shot jump or land sounds and swaps the
 * single continuous sound.
 */
using System;
using AdvancedInspector;
using Assets.Code;
using Assets.Code.Utils;
using Assets.Code.WorldBinding;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using Assets.Code.Cars;

public class SkateboardCar : Car {
  [SerializeField] float maxTiltAngle = 45;
  [SerializeField] GameObject[] disableWhileFellDown;
  [SerializeField] GameObject[] enableWhileInvulnerable;
  [SerializeField, TextField(AdvancedInspector.TextFieldType.Tag)] string[] railingTags;
  [SerializeField, NotNull] SoundEffectPlayer jumpSound;
  [SerializeField, NotNull] SoundEffectPlayer landSound;
  [SerializeField, NotNull] ContinuousSoundPlayer ridingSound;
  [SerializeField, NotNull] TagRailSound[] railSounds;

  /// <summary>
  /// At most one looping sound plays at once; this is the one to stop before another starts.
  /// </summary>
  Option<ContinuousSoundPlayer> currentSound = F.none<ContinuousSoundPlayer>();
  /// <summary>
  /// Fixed steps left before a requested stop takes effect; zero means no stop is pending.
  /// </summary>
  private int disableRailSoundAfterFrames = 0;
  private const int DISABLE_RAIL_SOUND_AFTER_FRAMES = 4;

  readonly IRxRef<bool> _isRailing = new RxRef<bool>(false);
  /// <summary>
  /// Latched by any railing collision and consumed by the next updatePhysicsInner, which publishes
  /// it to isRailing and then clears it.
  /// </summary>
  bool railingThisFrame = false;
  public IRxVal<bool> isRailing => _isRailing;
  readonly IRxRef<float> _carVelocity = new RxRef<float>(0f);
  public IRxVal<float> carVelocity => _carVelocity;
  readonly Subject<Unit> _obstacleHit = new Subject<Unit>();
  public com.tinylabproductions.TLPLib.Reactive.IObservable<Unit> obstacleHit => _obstacleHit;
  /// <summary>
  /// Tag of the railing the left wheel last touched; any non-railing contact resets it to none,
  /// making the rail sound lookup fall back to ridingSound.
  /// </summary>
  readonly IRxRef<Option<string>> railTag = RxRef.a(F.none<string>());

  public override void init(
    bool realPlayer, Option<PlayerHp> startingHealth, Option<CarInitData> carInitData
  ) {
    base.init(realPlayer, startingHealth, carInitData);
    // Only left-wheel collisions are observed, so railing touched by other parts of the car does
    // not count.
    leftWheel.gameObject
      .EnsureComponent<Collision2DObs>().collisionEnterStay
      .subscribe(gameObject, c => {
        if (checkRailing(c)) {
          railTag.value = c.transform.tag.some();
          railingThisFrame = true;
        } else railTag.value = F.none<string>();
      });
    carTrigger.subscribe(gameObject, c => {
      if (c.CompareTag(Tags.skateboard_obstacle)) {
        _obstacleHit.push(F.unit);
      }
    });

    onFixedUpdate.subscribe(gameObject, _ => {
      if (disableRailSoundAfterFrames > 0)  {
        disableRailSoundAfterFrames--;
        // When the countdown set by trySetNewContinuousSound reaches zero the current loop is
        // actually stopped, e.g. four fixed steps after a silence request.
        if (disableRailSoundAfterFrames == 0)
          realSetNewContinuousSound(F.none<ContinuousSoundPlayer>());
      }
  });
  }

  bool checkRailing(Collision2D collision) {
    var isRailing = false;
    foreach (var tag in railingTags) {
      if (collision.collider.CompareTag(tag)) {
        isRailing = true;
        break;
      }
    }
    return isRailing;
  }

  protected override void updatePhysicsInner(
    BaseCar.DriveMode driveMode, float tilt, bool wheelsInAir
  ) {
    // Tilt input is passed to the base as zero; tilt is applied below with this car's own angle
    // limits.
    base.updatePhysicsInner(driveMode, 0, wheelsInAir);
    
    _carVelocity.value = body.velocity.magnitude;

    var angle = body.transform.eulerAngles.z;
    // Euler z lies in [0, 360), so the car counts as flipped for any angle from 90 to 270
    // inclusive.
    flippedOver = !(angle < 90 || angle > 270);

    // Past maxTiltAngle a half-strength torque pushes back toward upright; with 45, an angle of 60
    // gets negative torque and 300 (that is, -60) gets positive.
    if (angle < 180 && angle > maxTiltAngle) {
      body.AddTorque(-tiltStrength * 0.5f);
    }
    else if (angle > 180 && angle < 360 - maxTiltAngle) {
      body.AddTorque(tiltStrength * 0.5f);
    }
    else {
      handleTilt(
        tilt, tiltStrength, maxTiltSpeed, body,
        angle > 90 || angle < maxTiltAngle,
        angle < 270 || angle > 360 - maxTiltAngle
      );
    }
    _isRailing.value = railingThisFrame;
    railingThisFrame = false;
  }

  public void setKnockedDownState(bool isKnockedDown) {
    foreach (var go in disableWhileFellDown) go.SetActive(!isKnockedDown);
  }

  public void setInvulnerabilityState(bool isInvulnerable) {
    foreach (var go in enableWhileInvulnerable) go.SetActive(isInvulnerable);
  }

  public void soundControl(SkateboardAnimState prevState, SkateboardAnimState currentState) {
    if (justLanded(prevState, currentState)) {
      landSound.play();
    }
    else if (currentState == SkateboardAnimState.Jumping) {
      jumpSound.play();
    }

    switch (currentState) {
      case SkateboardAnimState.Riding:
        trySetNewContinuousSound(ridingSound.some());
        break;

      case SkateboardAnimState.OnRailing:
      case SkateboardAnimState.OnRailingStunted:
        // On a rail the sound registered for the current railTag plays; with no tag or no matching
        // entry it falls back to ridingSound.
        trySetNewContinuousSound(railTag.value.flatMap(tryGetRailSound).getOrElse(ridingSound).some());
        break;
      default:
        // Other states request silence, which trySetNewContinuousSound defers instead of applying
        // at once.
        trySetNewContinuousSound(F.none<ContinuousSoundPlayer>());
        break;
    }
  }

  /// <summary>
  /// True only for Falling followed by Riding, either railing state, or KnockedDown.
  /// </summary>
  bool justLanded(SkateboardAnimState prevState, SkateboardAnimState currentState) {
    if (prevState != SkateboardAnimState.Falling) return false;
    switch (currentState) {
      case SkateboardAnimState.Riding:
      case SkateboardAnimState.OnRailing:
      case SkateboardAnimState.OnRailingStunted:
      case SkateboardAnimState.KnockedDown:
        break;
      default:
        return false;
    }
    return true;
  }

  /// <summary>
  /// First railSounds entry whose tag equals the given one, or none if no entry matches.
  /// </summary>
  Option<ContinuousSoundPlayer> tryGetRailSound(string tag) =>
    railSounds.collectFirst(tagSound => (tagSound.tag == tag).opt(tagSound.railSound));

  void trySetNewContinuousSound(Option<ContinuousSoundPlayer> newSound)
  {
    //Hack
    if (newSound.isSome)
    {
      disableRailSoundAfterFrames = 0;
      realSetNewContinuousSound(newSound);
    }
    else {
      // A stop only lands if no new sound is requested within DISABLE_RAIL_SOUND_AFTER_FRAMES
      // fixed steps; any real sound in between resets the countdown to zero.
      disableRailSoundAfterFrames = DISABLE_RAIL_SOUND_AFTER_FRAMES;
    }

  }

  private void realSetNewContinuousSound(Option<ContinuousSoundPlayer> newSound)
  {
    // Stops the old loop before starting the new one; passing the same player stops and then
    // restarts it.
    foreach (var sound in currentSound) sound.stop();
    foreach (var sound in newSound) sound.play();
    currentSound = newSound;
  }

  /// <summary>
  /// Pausing stops the loop without clearing currentSound, so unpausing plays the same sound again.
  /// </summary>
  public void pauseSounds(bool isPaused) {
    foreach (var sound in currentSound) {
      if (isPaused) sound.stop();
      else sound.play();
    }
  }

  /// <summary>
  /// Inspector entry that maps a railing tag to its looping sound, searched by tryGetRailSound.
  /// </summary>
  [Serializable] struct TagRailSound {
    [SerializeField, NotNull] ContinuousSoundPlayer _railSound;
    [SerializeField, TextField(AdvancedInspector.TextFieldType.Tag)] string _tag;

    public ContinuousSoundPlayer railSound => _railSound;
    public string tag => _tag;
  }
}
