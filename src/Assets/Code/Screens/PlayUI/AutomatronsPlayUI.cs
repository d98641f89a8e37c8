/*
 * Builds the play screen UI for a car with only the automatron module, started with the
 * transforming module, seeking-projectile binding, parameters and camera.
 */
namespace Assets.Code.Screens.PlayUI {
  using Cars.Projectiles;
  using com.tinylabproductions.TLPGame.Components.Controller;
  using JetBrains.Annotations;
  using Modules;
  using Transformers;
  using UnityEngine;

  public class AutomatronsPlayUI : StandardPlayUI {
    [SerializeField, NotNull] AutomatronPlayUIModule automatronPlayUiModule;

    public class Init : StandardPlayUI.Init {
      public Init(
        AutomatronsPlayUI backing, TransformingModule transformingModule,
        CarSeekingProjectileBinding carSeekingProjectileBinding,
        StandardPlayUIParameters parameters, Camera mainCamera
      ) : base(backing, parameters) {
        // This uses the x player action, while the tank variant uses y, and registers the init
        // with the screen's tracker.
        tracker.track(new AutomatronPlayUIModule.Init(
          backing.automatronPlayUiModule, transformingModule, carSeekingProjectileBinding, parameters, mainCamera,
          actionsActive, InputController.playerActions.x
        ));
      }
    }
  }
}
