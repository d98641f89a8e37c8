/*
 * Mirrors the model's current fuel in a block bar whose capacity is set to maxFuel at init. The
 * refill button is shown only while fuel is below that maximum.
 */
using Assets.Code.Models;
using Assets.modules.legacy_block_bar;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  public class WorldFuel : MonoBehaviour, IAdvancedScreenElement {
    [SerializeField, NotNull] BlockBar bar;
    [SerializeField, NotNull] GameObject refillButton;

    public void initAdvanced(AdvancedGameModel model) {
      bar.maxActions = (uint) model.maxFuel;
      model.currentFuel.subscribe(gameObject, f => {
        bar.activeActions = (float) f;
        refillButton.SetActive(f < model.maxFuel);
      });
    }
  }
}
