using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car on two wheel bodies; it is in the air while neither wheel touches anything.
  /// </summary>
  public abstract class BaseCarWithWheels : BaseCar {
    [SerializeField, NotNull] Rigidbody2D _leftWheel, _rightWheel;
    [SerializeField] protected float _wheelForce = 20;

    public Rigidbody2D leftWheel => _leftWheel;
    public Rigidbody2D rightWheel => _rightWheel;
    public float wheelForce => _wheelForce;

    readonly IRxRef<bool> _wheelsInAir = RxRef.a(true);
    public IRxVal<bool> wheelsInAir => _wheelsInAir;

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt) {
      _wheelsInAir.value = !leftWheel.IsTouchingLayers() && !rightWheel.IsTouchingLayers();
      updatePhysicsInner(driveMode, tilt, _wheelsInAir.value);
    }

    protected abstract void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir);
  }
}
