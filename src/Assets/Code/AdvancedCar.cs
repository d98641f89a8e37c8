/*
 * Drives a 2D car by setting the motors on its wheel hinge joints each physics step, using the
 * drive mode, boost and a top-speed cap. It publishes the applied tilt and a perfect-run flag as
 * reactive values. initAdvanced must run before any physics step: it gathers the motorised joints,
 * clears perfectRun on head hits during play, runs the base init and then applies per-car stats.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code
{
	[AdvancedInspector.AdvancedInspector(true)]
	public class AdvancedCar : BaseCarWithWheels
	{
		private HingeJoint2D[] hingeJoints;
		[SerializeField] private bool disableMotorOnHighSpeed;

		[SerializeField] private float wheelSpeed = 1500f;

		[System.NonSerialized] public readonly RxRef<bool> perfectRun = new RxRef<bool>(true);

		[System.NonSerialized] public readonly RxRef<float> tilt = new RxRef<float>(0f);

		public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get; } = Option<ICarUsingLevelNumber>.None;

		private IRxVal<Assets.Code.Screens.PlayScreen.PlayState> playState;

		protected override float updateTilt(float tilt) => startedDriving ? tilt : 0f;


		protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir)
		{
			var velocity = body.velocity.magnitude;
			
			// Only rightward motion over the cap cuts drive, so reversing or moving left is never
			// limited here.
			if (body.velocity.x > 0 && velocity > calculatedMaxSpeed)
			{
				driveMode = DriveMode.Nothing;
			}
			var shouldEnableMotors = driveMode != DriveMode.Nothing;
			// Example: wheelSpeed 1500 and boost 2 give -3000 here, so forward driving sets each
			// joint's motorSpeed to 3000 and reverse sets it to -3000.
			var wheelMotorSpeed = -this.wheelSpeed * calculatedBoost;
			if(driveMode == DriveMode.AccelerateBackward)
				wheelMotorSpeed *= -1;
			if (!shouldEnableMotors)
			{
				wheelMotorSpeed = 0f;
			}
			handleTilt(tilt, tiltStrength, maxTiltSpeed, body);

			var zeroMotorSpeed = !startedDriving;

			for (var i = 0; i < hingeJoints.Length; i++)
			{
				var joint = hingeJoints[i];
				var motor = joint.motor;
				motor.motorSpeed = -wheelMotorSpeed;
				motor.maxMotorTorque = wheelForce;
				var useMotor = shouldEnableMotors;
				// A wheel already spinning faster than its target speed is left free, so the motor
				// does not brake it.
				if (disableMotorOnHighSpeed && joint.jointSpeed > -wheelMotorSpeed) //if the motor is being overcome we disable it
				{
					useMotor = false;
				}
				// Before driving starts, the motor stays on at speed 0 and holds the wheels still,
				// whatever the drive mode.
				if (zeroMotorSpeed)
				{
					useMotor = true;
					motor.motorSpeed = 0;
				}
				// JointMotor2D is a struct, so the edited copy must be assigned back for the
				// change to take effect.
				joint.motor = motor;
				joint.useMotor = useMotor;
			}
			this.tilt.value = tilt;
		}

		public void initAdvanced(bool realPlayer, Option<WorldBinding.PlayerHp> startingHealth, 
				Option<CarInitData> carInitData, IRxVal<Assets.Code.Screens.PlayScreen.PlayState> state)
		{
			// Only joints whose useMotor is already on at this point are driven later, and
			// hingeJoints stays null until this line runs.
			hingeJoints = gameObject.GetComponentsInChildren<HingeJoint2D>().Where(c => c.useMotor).ToArray();
			playState = state;
			headHit.subscribe(gameObject, _ =>
			{
				if (playState != null && playState.value == Assets.Code.Screens.PlayScreen.PlayState.PLAYING)
				{
					perfectRun.value = false;
				}
			});
			init(realPlayer, startingHealth, carInitData);

			// Stats from an AdvancedCarBinding replace wheel force, tilt limits and wheel friction
			// after the base init; any other binding type is only logged.
			foreach (var carBinding in carInitData.flatMap(a => a.specificInitData.map(__ => __.carBinding))) {
				if (carBinding is AdvancedCarBinding specificCarInit) {
					var stats = specificCarInit.stats;
					_wheelForce = stats.acceleration;
					maxTiltSpeed = stats.maxSpeed;
					tiltStrength = stats.tilt;
					
					changeMaterialFriction(stats.wheelsFriction, leftWheel);
					changeMaterialFriction(stats.wheelsFriction, rightWheel);
				} else {
					Log.d.error($"Car {carBinding.name} should be {nameof(AdvancedCarBinding)}");
				}
			}
		}

		private static void changeMaterialFriction(float newFriction, Rigidbody2D wheel)
		{
			var col = wheel.GetComponent<Collider2D>();
			// Cloning the shared material keeps the friction change on this collider only, leaving
			// other colliders that share the asset untouched.
			var instantiateMaterial = Object.Instantiate(col.sharedMaterial);
			instantiateMaterial.friction = newFriction;
			col.sharedMaterial = instantiateMaterial;
		}
	}
}
