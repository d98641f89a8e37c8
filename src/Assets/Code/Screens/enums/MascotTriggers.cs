
/*
 * Trigger names for mascot animations: talk, jump, scale, eyes, sad.
 */
namespace Assets.Code.Screens.enums {
  public enum MascotTriggers { talk, jump, scale, eyes, sad }
}
