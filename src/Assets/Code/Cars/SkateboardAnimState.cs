/*
 * Animation states a skateboard rider can be in during play.
 */
namespace Assets.Code.Cars {
  public enum SkateboardAnimState {
    Idle,
    Riding,
    Kicking,
    Railing,
    Jumping,
    Falling,
    Trick,
    AfterHitSway,
    KnockedDown,
    StandingUp,
    OnRailing,
    OnRailingStunted
  }
}
