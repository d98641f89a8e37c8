using Assets.Code.WorldBinding;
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
  public abstract class BaseCar : MonoBehaviour {
    public enum DriveMode : byte { Nothing, AccelerateForward, AccelerateBackward }

    public class CarInitData {}

    [SerializeField, NotNull] Rigidbody2D _body;
    [SerializeField, CanBeNull] Collider2D head;
    [SerializeField] protected float tiltStrength = 50, maxTiltSpeed = 180;

    public Rigidbody2D body => _body;

    readonly Subject<Collider2D> _carTrigger = new Subject<Collider2D>();
    readonly Subject<Unit> _headHit = new Subject<Unit>(), _failure = new Subject<Unit>();
    public IObservable<Collider2D> carTrigger => _carTrigger;
    public IObservable<Unit> headHit => _headHit;
    public IObservable<Unit> failure => _failure;

    public Option<PlayerHp> healthOpt { get; private set; } = F.none<PlayerHp>();

    bool initialized;
    DriveMode inputDriveMode;
    float inputTilt;

    public virtual void init(bool realPlayer, Option<PlayerHp> startingHealth, Option<CarInitData> carInitData) {
      healthOpt = startingHealth;
      foreach (var hp in healthOpt)
        hp.currentHealth.subscribe(gameObject, left => { if (left == 0) _failure.push(F.unit); });
      headHit.subscribe(gameObject, _ => {
        if (healthOpt.isNone) _failure.push(F.unit);
        else if (healthOpt.get.currentHealth.value > 0) healthOpt.get.currentHealth.value--;
      });
      initialized = true;
    }

    /// <summary>The player's input; tilt is -1 to 1, positive turning the car anticlockwise.</summary>
    public void setInput(DriveMode driveMode, float tilt) {
      inputDriveMode = driveMode;
      inputTilt = tilt;
    }

    public void FixedUpdate() {
      if (initialized) updatePhysicsInner(inputDriveMode, inputTilt);
    }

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

    /// <summary>The head's collider belongs to the body, so its contacts arrive here.</summary>
    public void OnCollisionEnter2D(Collision2D collision) {
      if (head && collision.otherCollider == head) _headHit.push(F.unit);
    }
  }
}
