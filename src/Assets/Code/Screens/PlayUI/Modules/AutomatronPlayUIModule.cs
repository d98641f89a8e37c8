/*
 * Connects a transform button to a car's transforming module and fires seeking shots while the car
 * is transformed. Init owns the button subscription, and the button toggles the transformation. A
 * per-frame loop fires at the nearest enemy, using the main camera, while the car is transformed
 * and actions are active. The loop stops once Dispose runs.
 */
using System;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Transformers;
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>
  /// The transform button (or its controller button) toggles the car's transformation; transformed, the car
  /// fires seeking shots at the enemies in view while the level is played.
  /// </summary>
  public class AutomatronPlayUIModule : MonoBehaviour {
    [SerializeField, NotNull] GameObject transformButton;

    public class Init : IDisposable {
      readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Dispose sets this. The frame loop checks it both to skip firing and to end itself, because
      /// the loop is not held by the tracker.
      /// </summary>
      bool disposed;
      public IRxVal<bool> transformed { get; }

      public Init(
        AutomatronPlayUIModule backing, TransformingModule transformingModule, CarSeekingProjectileBinding seeking,
        StandardPlayUIParameters parameters, Camera mainCamera, IRxVal<bool> actionsActive, ControllerButton controllerButton
      ) {
        transformed = transformingModule.transformed;
        var button = new PlayUIButton(
          backing, new[] { backing.transformButton }, new[] { controllerButton }, partOfActionsActive: () => actionsActive.value
        );
        button.onClick.subscribe(tracker, _ => transformingModule.toggle());
        ASync.EveryFrame(backing, () => {
          if (!disposed && transformed.value && actionsActive.value) seeking.fireAtNearestEnemy(mainCamera);
          // Returning false ends the loop, so it stops on the first frame after Dispose.
          return !disposed;
        });
      }

      public void Dispose() {
        disposed = true;
        tracker.Dispose();
      }
    }
  }
}
