/*
 * Wires the water and monkey buttons of the firefighter play screen to a FirefighterCannon on the
 * player's car. If the car has a cannon among its children, the water button is shown, and
 * pressing it or player action x turns the cannon on until release. Otherwise the water button is
 * hidden, and a cannon initialised with false is ensured on the car body only to drive the monkey
 * logic. Clicking the monkey button spawns a random monkey prefab while that cannon has an active
 * target. A per-frame loop raises monkeyOn or monkeyOff whenever that target state changes.
 */
using Assets.Code.Firefighters;
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Screens.PlayUI {
  /** Controlled by [[FirefighterCannon]] **/
  public class FirefighterPlayUI : StandardPlayUI {
    /// <summary>
    /// Added to the car body's world position to give the spawn point of each monkey.
    /// </summary>
    [SerializeField] Vector3 mokeySpawnOffset;
    [SerializeField, NotNull] GameObject[] monkeys;
    [SerializeField, NotNull] UIClickForwarder monkey;
    [SerializeField, NotNull] UIClickForwarder water;
    [SerializeField, NotNull] UnityEvent monkeyOn;
    [SerializeField, NotNull] UnityEvent monkeyOff;
    /// <summary>
    /// Minimum seconds of Time.time between two monkey spawns.
    /// </summary>
    [SerializeField] float monkeySpawnDelay = 1;

    public class Init : StandardPlayUI.Init {
      readonly FirefighterPlayUI backing;
      /// <summary>
      /// Starting at -1 lets an early click pass: with a delay of 1 and Time.time 0.5, 0.5 is not
      /// below -1 + 1 = 0, so it spawns.
      /// </summary>
      float lastSpawnTime = -1;
      /// <summary>
      /// Starting true means a first frame without a target invokes monkeyOff, while a first frame
      /// with a target invokes nothing.
      /// </summary>
      bool previousActive = true;

      public Init(FirefighterPlayUI backing, StandardPlayUIParameters parameters) : base(backing, parameters) {
        this.backing = backing;
        var car = parameters.car;

        var cannonO = F.opt(car.GetComponentInChildren<FirefighterCannon>());
        backing.water.gameObject.SetActive(cannonO.isSome);
        
        foreach (var cannon in cannonO) {
          cannon.init(car.body, true);
          var waterButton = new PlayUIButton(
            backing, new[] { backing.water.gameObject }, new[] { InputController.playerActions.x },
            partOfActionsActive: () => actionsActive.value
          );
          waterButton.onUp.subscribe(backing.gameObject, _ => { cannon.enableCannon(false); });
          waterButton.onDown.subscribe(backing.gameObject, _ => { cannon.enableCannon(true); });
        }

        // The cannon is used only for its activeTarget, so a car without its own cannon gets one
        // on the body instead.
        var cannonForMonkey = cannonO.getOrElse(() => {
          var cannon = car.body.gameObject.EnsureComponent<FirefighterCannon>();
          cannon.init(car.body, false);
          return cannon;
        });
        var spawnMonkey = new PlayUIButton(
          backing, new[] { backing.monkey.gameObject }, new[] { InputController.playerActions.y },
          partOfActionsActive: () => actionsActive.value
        );
        spawnMonkey.onClick.subscribe(backing.gameObject, _ => {
          if (!cannonForMonkey.activeTarget) return;
          if (Time.time < lastSpawnTime + backing.monkeySpawnDelay) return;
          lastSpawnTime = Time.time;
          var offset = car.body.transform.position + backing.mokeySpawnOffset;
          GameObject.Instantiate(backing.monkeys.random().get, offset, Quaternion.identity);
        });

        // Returning true keeps this callback scheduled every frame for the life of backing.
        ASync.EveryFrame(backing, () => {
          setMonkeyActive(cannonForMonkey.activeTarget);
          return true;
        });
      }

      void setMonkeyActive(bool active) {
        // Events fire only on a change, not on every frame.
        if (active == previousActive) return;
        previousActive = active;
        if (active) backing.monkeyOn.Invoke();
        else backing.monkeyOff.Invoke();
      }
    }
  }
}
