using Assets.Code.Screens.PlayScreen;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// The skateboard's state each physics step, told to its sounds on each change. An obstacle knocks it down
  /// for a while, then it is invulnerable to obstacles for a while. Sounds pause while the level is not played.
  /// </summary>
  public class SkateboardStateMachine : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
    [SerializeField, NotNull] SkateboardCar car;
    [SerializeField] float knockedDownTime = 1.5f, invulnerableTime = 2;

    public SkateboardAnimState state { get; private set; }
    float knockedDownUntil = float.NegativeInfinity, invulnerableUntil = float.NegativeInfinity;
    bool paused;

    public void Start() {
      car.obstacleHit.subscribe(gameObject, _ => {
        if (Time.time < invulnerableUntil) return;
        knockedDownUntil = Time.time + knockedDownTime;
        invulnerableUntil = knockedDownUntil + invulnerableTime;
      });
      foreach (var screen in PlayScreen.instance)
        screen.playState.subscribe(gameObject, s => car.pauseSounds(paused = s != PlayState.PLAYING));
    }

    public void FixedUpdate() {
      if (paused) return;
      var knockedDown = Time.time < knockedDownUntil;
      var next =
        knockedDown ? SkateboardAnimState.KnockedDown
        : car.isRailing.value ? SkateboardAnimState.OnRailing
        : car.wheelsInAir.value ? (car.body.velocity.y > 0 ? SkateboardAnimState.Jumping : SkateboardAnimState.Falling)
        : car.carVelocity.value > 0.1f ? SkateboardAnimState.Riding : SkateboardAnimState.Idle;
      car.setKnockedDownState(knockedDown);
      car.setInvulnerabilityState(!knockedDown && Time.time < invulnerableUntil);
      if (next == state) return;
      car.soundControl(state, next);
      state = next;
    }
  }
}
