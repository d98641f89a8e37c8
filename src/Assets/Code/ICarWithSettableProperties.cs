/*
 * Cars that accept a CarProperties value applied from outside.
 */
namespace Assets.Code {
  public interface ICarWithSettableProperties {
    void setCarProperties(CarProperties props);
  }
}
