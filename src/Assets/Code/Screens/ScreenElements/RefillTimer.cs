/*
 * Counts down to the next fuel refill, showing prefix plus minutes:seconds once a second while
 * enabled. The text is blank at start and is cleared again when fuel is full.
 */
using System;
using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  class RefillTimer : MonoBehaviour, IAdvancedScreenElement, IMB_Start, IMB_OnEnable {
    public string prefix;

    public Text timer;

    AdvancedGameModel model;

    public void Start() {
      timer.text = "";
    }

    public void OnEnable() {
      com.tinylabproductions.TLPLib.Concurrent.ASync.EveryXSeconds(1, this, () => {
        tick();
        return true;
      });
    }

    public void initAdvanced(AdvancedGameModel model) {
      this.model = model;
    }

    private void tick() {
      // Before initAdvanced supplies a model, ticks change nothing.
      if (model == null) return;
      if (model.currentFuel.value < model.maxFuel) {
        timer.gameObject.SetActive(true);
        TimeSpan diff = model.timeTillRefill();
        // Only the Minutes and Seconds components are shown, so whole hours are dropped. For
        // example, 1h 5m 7s shows as 5:07.
        timer.text = prefix + string.Format("{0}:{1:D2}", diff.Minutes, diff.Seconds);
      } else {
        timer.text = "";
      }
    }
  }
}
