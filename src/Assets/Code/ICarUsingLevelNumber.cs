/*
 * Cars whose setup needs the level number, alongside the real-player flag, optional starting
 * health and car data.
 */
namespace Assets.Code {
  public interface ICarUsingLevelNumber {
    void init(bool realPlayer, com.tinylabproductions.TLPLib.Functional.Option<WorldBinding.PlayerHp> startingHealth, com.tinylabproductions.TLPLib.Functional.Option<BaseCar.CarInitData> carInitData, Models.LevelNumber levelNumber);
  }
}
