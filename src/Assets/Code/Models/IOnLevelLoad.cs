/*
 * Action run when a level loads, taking no arguments.
 */
namespace Assets.Code.Models {
  public interface IOnLevelLoad {
    void run();
  }
}
