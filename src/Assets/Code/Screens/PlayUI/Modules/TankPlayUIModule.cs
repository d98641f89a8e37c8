/*
 * Fires the car's gun when the fire button or the controller's x is pressed, at most once per
 * cooldown. Each shot gives the car an impulse backwards and launches a new projectile along the
 * right axis of the shot position.
 */
using System;
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>
  /// The fire button (or the controller's x): fires the car's gun while shown, once per its cooldown.
  /// </summary>
  public class TankPlayUIModule : MonoBehaviour {
    [SerializeField, NotNull] GameObject _fireButton;
    public GameObject fireButton => _fireButton;

    public class Init : IDisposable {
      readonly DisposableTracker tracker = new DisposableTracker();

      public Init(TankPlayUIModule backing, StandardPlayUIParameters parameters, CarProjectileBinding gun, IRxVal<bool> actionsActive) {
        // This starts at zero, so the first press fires. Each shot moves it one cooldown past the
        // current time: a shot at 3.0 s with a 0.5 s cooldown ignores presses until 3.5 s.
        var nextShotAt = 0f;
        var fire = new PlayUIButton(
          backing, new[] { backing._fireButton }, new[] { InputController.playerActions.x },
          partOfActionsActive: () => actionsActive.value && backing._fireButton.activeInHierarchy
        );
        fire.onDown.subscribe(tracker, _ => {
          if (Time.time < nextShotAt) return;
          nextShotAt = Time.time + gun.fireCooldown;
          var car = parameters.car.body;
          if (gun.particles) gun.particles.Play(true);
          var right = (Vector2) gun.shotPosition.right;
          car.AddForce(-right * gun.pushBackForce, ForceMode2D.Impulse);
          var p = Object.Instantiate(gun.projectilePrefab, gun.shotPosition.position, Quaternion.identity);
          // With velocity inherited, the firing impulse is added on top of the car's motion
          // instead of starting from rest.
          if (gun.inheritCarVelocity) p.body.velocity = car.velocity;
          p.body.AddForce(right * gun.fireForce, ForceMode2D.Impulse);
        });
      }

      public void Dispose() => tracker.Dispose();
    }
  }
}
