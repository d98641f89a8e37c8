/*
 * Callback raised on a component when its car is revived.
 */
namespace Assets.Code.Cars.events {
  public interface IOnCarRevive {
    void onRevive();
  }
}
