using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The plain car: the wheels turn with the drive mode and, while one touches the ground, push the
  /// body along its heading; in the air the tilt turns the body.
  /// </summary>
  public class Car : BaseCarWithWheels {
    protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
      var direction = driveMode == DriveMode.AccelerateForward ? 1 : driveMode == DriveMode.AccelerateBackward ? -1 : 0;
      // Wheels turn clockwise to roll forward (to the right).
      leftWheel.AddTorque(-direction * wheelForce);
      rightWheel.AddTorque(-direction * wheelForce);
      if (wheelsInAir) handleTilt(tilt, tiltStrength, maxTiltSpeed, body);
      else body.AddForce((Vector2) body.transform.right * (direction * wheelForce));
    }
  }
}
