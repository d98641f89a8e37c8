namespace Assets.Code {
  /// <summary>
  /// The level number arrives together with optional starting health and optional car init data.
  /// </summary>
  public interface ICarUsingLevelNumber {
    void init(bool realPlayer, com.beltelor.LORVARELLib.Functional.Option<WorldBinding.PlayerHp> startingHealth, com.beltelor.LORVARELLib.Functional.Option<BaseCar.CarInitData> carInitData, Models.LevelNumber levelNumber);
  }
}
