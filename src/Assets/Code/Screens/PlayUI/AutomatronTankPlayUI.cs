/*
 * Builds the play screen UI for a car that has both a tank module and an automatron module, each
 * started from the same parameters and the shared actionsActive value. The automatron init is kept
 * in a local so that its transformed stream can drive the tank's fire button.
 */
namespace Assets.Code.Screens.PlayUI {
  using Cars.Projectiles;
  using com.tinylabproductions.TLPGame.Components.Controller;
  using JetBrains.Annotations;
  using Modules;
  using Transformers;
  using UnityEngine;

  public class AutomatronTankPlayUI : StandardPlayUI {
    [SerializeField, NotNull] TankPlayUIModule _tankPlayUiModule;
    [SerializeField, NotNull] AutomatronPlayUIModule _automatronPlayUiModule;

    public TankPlayUIModule tankPlayUiModule { get { return _tankPlayUiModule; } }
    public AutomatronPlayUIModule automatronPlayUiModule { get { return _automatronPlayUiModule; } }
    
    public class Init : StandardPlayUI.Init {
      public Init(
        AutomatronTankPlayUI backing, TransformingModule transformingModule,
        CarSeekingProjectileBinding carSeekingProjectileBinding,
        StandardPlayUIParameters parameters, CarProjectileBinding projectileBinding, Camera mainCamera
      ) : base(backing, parameters) {
        var transformsInitializer = new AutomatronPlayUIModule.Init(
          backing._automatronPlayUiModule, transformingModule, carSeekingProjectileBinding, parameters, mainCamera,
          actionsActive, InputController.playerActions.y
        );
        tracker.track(transformsInitializer);
        tracker.track(new TankPlayUIModule.Init(
          backing._tankPlayUiModule, parameters, projectileBinding, actionsActive
        ));
        // Disable shooting button
        transformsInitializer.transformed.subscribe(
          tracker, isTransformed => {
            // The fire button is hidden while transformed and shown again when not, following each
            // value the transformed stream pushes.
            backing._tankPlayUiModule.fireButton.gameObject.SetActive(!isTransformed);
          }
        );
      }
    }
  }
}
