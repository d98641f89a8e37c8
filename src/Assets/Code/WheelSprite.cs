/*
 * Moves wheel sprites to follow the physics wheels by taking each wheel's world offset from the
 * car body into the body's local frame. WheelSprite copies the wheel's rotation and clamps how far
 * it can move from its rest position. WheelPistonSprite only slides along the line toward its
 * anchor. init must run before onLateUpdate so that the rest offsets exist.
 */
using UnityEngine;
using Assets.Code;
using Assets.Code.UI;


namespace Assets.Code {
	public class WheelPistonSprite : WheelSprite {

		public Transform anchor;

		private Vector3 direction;

		public override WheelSprite init(Rigidbody2D carWheel, BaseCarWithWheels car) {
			base.init(carWheel, car);
			// Unit axis running from the rest position toward the anchor; the sprite later moves
			// only along this axis.
			direction = (anchor.localPosition - initialPos).normalized;
			return this;
		}

		public override void rotateWheelsInMenu(float ammount) {}

		public override void onLateUpdate(bool wheelPositionsLocked) {
			var worldToLocalMatrix = car.body.transform.worldToLocalMatrix;
			var compoundWheelRelativePos = worldToLocalMatrix.MultiplyVector(currentWheelRelativePos());
			var diffAsVector = compoundWheelRelativePos - initialPhysicsPos;
			// Example: with direction (0,1), a wheel offset change of (0.2,-0.3) gives dist -0.3,
			// so the sprite sits 0.3 below its rest position and the sideways part is dropped.
			var dist = Vector2.Dot(diffAsVector, direction);
			this.transform.localPosition = initialPos + direction * dist;
		}
	}

	public class WheelSprite : MonoBehaviour {
		
		protected Rigidbody2D carWheel;

		public float maxWheelDist = 0.8f;

		protected Vector3 spriteToRealDiff;
		protected Vector3 initialPos;
		protected Vector3 initialPhysicsPos;

		protected BaseCar car;
		
		public virtual WheelSprite init(Rigidbody2D carWheel, BaseCarWithWheels car) {
			this.carWheel = carWheel;
			this.car = car;
			initialPos = transform.localPosition;
			initialPhysicsPos = car.body.transform.worldToLocalMatrix.MultiplyVector(currentWheelRelativePos());
			// This equals initialPos minus initialPhysicsPos, so at setup the sprite's own
			// position is reproduced exactly.
			spriteToRealDiff = transform.localPosition - car.body.transform.worldToLocalMatrix.MultiplyVector(currentWheelRelativePos());
			return this;
		}

		public virtual void rotateWheelsInMenu(float ammount) {
			transform.Rotate(new Vector3(0f, 0f, ammount));
		}

		protected Vector3 currentWheelRelativePos() => carWheel.transform.position - car.body.transform.position;

		public virtual void onLateUpdate(bool wheelPositionsLocked) {
			transform.localRotation = carWheel.transform.localRotation;

			var worldToLocalMatrix = car.body.transform.worldToLocalMatrix;
			transform.localPosition = spriteToRealDiff + worldToLocalMatrix.MultiplyVector(currentWheelRelativePos());

			// Example: maxWheelDist 0.8 and a displacement of (0,-1) clamp to (0,-0.8); when
			// positions are locked, the sprite stays at its rest position.
			this.transform.localPosition =
				initialPos + 
					Vector3.ClampMagnitude(transform.localPosition - initialPos, wheelPositionsLocked ? 0f : maxWheelDist);
		}
	}
}
