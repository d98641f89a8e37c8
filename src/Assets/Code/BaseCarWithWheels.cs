using System.Linq;
using Assets.Code.WorldBinding;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car on two wheel bodies; it is in the air while neither wheel touches anything.
  /// </summary>
  public abstract class BaseCarWithWheels : BaseCar, IMB_LateUpdate {
    [SerializeField, NotNull] Rigidbody2D _leftWheel, _rightWheel;
    [SerializeField] protected float _wheelForce = 20;
    [SerializeField] float maxSpeed = 30, boost = 1;
    [SerializeField, CanBeNull] GameObject leftWheelSprite, rightWheelSprite;
    WheelSprite[] wheelSprites = new WheelSprite[0];

    public Rigidbody2D leftWheel => _leftWheel;
    public Rigidbody2D rightWheel => _rightWheel;
    public float wheelForce => _wheelForce;
    protected float calculatedMaxSpeed => maxSpeed;
    protected float calculatedBoost => boost;

    readonly IRxRef<bool> _wheelsInAir = RxRef.a(true);
    public IRxVal<bool> wheelsInAir => _wheelsInAir;

    public override void init(bool realPlayer, Option<PlayerHp> startingHealth, Option<CarInitData> carInitData) {
      base.init(realPlayer, startingHealth, carInitData);
      // Each wheel sprite follows its physics wheel, as the car's sprites joined them.
      wheelSprites = new[] { (leftWheelSprite, leftWheel), (rightWheelSprite, rightWheel) }.Where(w => w.Item1)
        .Select(w => w.Item1.EnsureComponent<WheelSprite>().init(w.Item2, this)).ToArray();
    }

    /// <summary>
    /// The wheel sprites keep their places until driving starts.
    /// </summary>
    public void LateUpdate() {
      foreach (var w in wheelSprites) w.onLateUpdate(!startedDriving);
    }

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt) {
      _wheelsInAir.value = !leftWheel.IsTouchingLayers() && !rightWheel.IsTouchingLayers();
      updatePhysicsInner(driveMode, tilt, _wheelsInAir.value);
    }

    protected abstract void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir);
  }
}
