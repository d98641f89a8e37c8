/*
 * Adds a jump button to the standard play UI and registers finish-place tracking for the race.
 * Pressing the button or player action x jumps only while the car's wheels are on the ground and
 * the cooldown has passed. A jump plays the sound and particles, scales the body velocity, applies
 * an upward impulse and restarts the cooldown.
 */
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Components.dispose;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class JumpPlayUI : StandardPlayUI {
    [SerializeField, NotNull] UIClickForwarder jump;
    [SerializeField, NotNull] SoundInfo jumpSound;
    [SerializeField] float jumpForce;
    [SerializeField] float jumpCooldown;
    [SerializeField, NotNull] public ParticleSystem[] jumpParticles;
    [SerializeField, NotNull] FinishPlaceCounter finishCounter;
    [SerializeField] bool requireFirstPlace;
    /// <summary>
    /// Scales the car body's velocity just before each jump impulse.
    /// </summary>
    [SerializeField] Vector2 multiplyVelocityBeforeJump = Vector2.right;

    public class Init : StandardPlayUI.Init {
      public Init(
        JumpPlayUI backing, StandardPlayUIParameters parameters,
        IRxVal<PlayScreen.PlayState> playState, System.Act<Models.FinishData> onRaceFinishedAction
      ) : base(backing, parameters) {
        // Captured by the button handler, and 0 lets the first grounded press jump at once.
        var nextJumpTime = 0f;
        
        FinishPlace.create(
          backing.gameObject.asDisposableTracker(), backing.gameObject, backing.finishCounter, backing.requireFirstPlace,
          playState, onRaceFinishedAction
        );
        // Throws InvalidCastException if the parameters carry a car that is not a Car.
        var car = (Car) parameters.car;
        
        var jumpButton = new PlayUIButton(
          backing, new[] { backing.jump.gameObject }, new[] { InputController.playerActions.x }, 
          partOfActionsActive: () => actionsActive.value
        );
        jumpButton.onDown.subscribe(backing.gameObject, _ => {
          // With a cooldown of 0.5, a jump at 2.0 sets nextJumpTime to 2.5, so a press at 2.4 is
          // ignored and one at 2.5 jumps.
          if (!car.wheelsInAir.value && nextJumpTime <= Time.time) {
            backing.jumpSound.playIfSet();
            foreach (var particle in backing.jumpParticles) {
              particle.Play();
            }
            car.body.velocity = car.body.velocity.multiply(backing.multiplyVelocityBeforeJump);
            // An impulse changes the velocity at once, by jumpForce divided by the body's mass.
            car.body.AddForce(Vector2.up * backing.jumpForce, ForceMode2D.Impulse);
            nextJumpTime = Time.time + backing.jumpCooldown;
          }
        });
      }
    }
  }
}
