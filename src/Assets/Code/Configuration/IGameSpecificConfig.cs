/*
 * Game-specific configuration, extending the immediate config with optional mini-games settings.
 */
using Assets.Code.MiniGames;
using com.tinylabproductions.TLPGame.Init;
using com.tinylabproductions.TLPLib.Functional;

namespace Assets.Code.Configuration {
  public interface IGameSpecificConfig : IImmediateConfig {
    Option<MiniGamesCfg> miniGames { get; }
  }
}
