using Assets.Code.WorldBinding;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car the player drives, on its body's object. The play UI sets the drive mode and tilt, and
  /// each physics step hands them to the kind of car. It reports the triggers its body enters and
  /// the hits of its head: a hit takes a health point, or fails the run when the car has no health;
  /// running out of health fails it too.
  /// </summary>
  public abstract class BaseCar : MonoBehaviour, IMB_FixedUpdate, IMB_OnTriggerEnter2D, IMB_OnCollisionEnter2D {
    public enum DriveMode : byte { Nothing, AccelerateForward, AccelerateBackward }

    public class CarInitData {
      public readonly Option<SpecificInitData> specificInitData;
      public CarInitData(Option<SpecificInitData> specificInitData) { this.specificInitData = specificInitData; }
    }

    /// <summary>
    /// What the chosen car brings to its init: its binding.
    /// </summary>
    public class SpecificInitData {
      public readonly Cars.CarBinding carBinding;
      public SpecificInitData(Cars.CarBinding carBinding) { this.carBinding = carBinding; }
    }

    [SerializeField, NotNull] Rigidbody2D _body;
    [SerializeField, CanBeNull] Collider2D head;
    [SerializeField] protected float tiltStrength = 50, maxTiltSpeed = 180;
    [SerializeField, CanBeNull] CarAudio carAudio;

    public Rigidbody2D body => _body;

    readonly Subject<Collider2D> _carTrigger = new Subject<Collider2D>();
    readonly Subject<Unit> _headHit = new Subject<Unit>(), _failure = new Subject<Unit>();
    public IObservable<Collider2D> carTrigger => _carTrigger;
    public IObservable<Unit> headHit => _headHit;
    public IObservable<Unit> failure => _failure;

    public Option<PlayerHp> healthOpt { get; private set; } = F.none<PlayerHp>();
    public virtual Option<ICarUsingLevelNumber> asCarUsingLevelNumber => F.none<ICarUsingLevelNumber>();
    /// <summary>
    /// This car when it is the player's; its sprites are on its object.
    /// </summary>
    public Option<BaseCar> maybePlayerCar { get; private set; } = F.none<BaseCar>();
    public GameObject sprites => gameObject;
    /// <summary>
    /// Set when the car's material is changed, which makes it sick.
    /// </summary>
    public bool materialChanged { get; set; }
    public bool flippedOver { get; protected set; }
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();
    protected IObservable<Unit> onFixedUpdate => _onFixedUpdate;
    protected DriveMode lastDriveMode { get; private set; }
    /// <summary>
    /// Whether the player has asked to drive yet.
    /// </summary>
    protected bool startedDriving { get; private set; }

    bool initialized;
    DriveMode inputDriveMode;
    float inputTilt;

    public virtual void init(bool realPlayer, Option<PlayerHp> startingHealth, Option<CarInitData> carInitData) {
      healthOpt = startingHealth;
      maybePlayerCar = realPlayer ? F.some(this) : F.none<BaseCar>();
      if (carAudio) carAudio.init(this, null);
      foreach (var hp in healthOpt)
        hp.currentHealth.subscribe(gameObject, left => { if (left == 0) _failure.push(F.unit); });
      headHit.subscribe(gameObject, _ => {
        if (healthOpt.isNone) _failure.push(F.unit);
        else if (healthOpt.get.currentHealth.value > 0) healthOpt.get.currentHealth.value--;
      });
      initialized = true;
    }

    /// <summary>
    /// The player's input; tilt is -1 to 1, positive turning the car anticlockwise.
    /// </summary>
    public void setInput(DriveMode driveMode, float tilt) {
      inputDriveMode = driveMode;
      inputTilt = tilt;
      if (driveMode != DriveMode.Nothing) startedDriving = true;
    }

    public void FixedUpdate() {
      if (!initialized) return;
      updatePhysicsInner(inputDriveMode, updateTilt(inputTilt));
      lastDriveMode = inputDriveMode;
      if (carAudio) carAudio.fixedUpdate(inputDriveMode == DriveMode.AccelerateForward);
      _onFixedUpdate.push(F.unit);
    }

    protected virtual float updateTilt(float tilt) => tilt;

    protected abstract void updatePhysicsInner(DriveMode driveMode, float tilt);

    /// <summary>
    /// Turns the body by the tilt, only while it turns slower than maxSpeed (degrees a second) that
    /// way, and only in the directions allowed.
    /// </summary>
    protected static void handleTilt(
      float tilt, float strength, float maxSpeed, Rigidbody2D body, bool allowPositive = true, bool allowNegative = true
    ) {
      if (tilt > 0 && !allowPositive || tilt < 0 && !allowNegative) return;
      if (body.angularVelocity * Mathf.Sign(tilt) < maxSpeed) body.AddTorque(tilt * strength);
    }

    public void OnTriggerEnter2D(Collider2D other) => _carTrigger.push(other);

    /// <summary>
    /// The head's collider belongs to the body, so its contacts arrive here.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collision) {
      if (head && collision.otherCollider == head) _headHit.push(F.unit);
    }
  }
}
