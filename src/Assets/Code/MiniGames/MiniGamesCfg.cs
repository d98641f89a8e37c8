/*
 * Declares an empty class; it holds no fields, settings or behaviour.
 */
namespace Assets.Code.MiniGames {
  public class MiniGamesCfg {}
}
