// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.Init): the config that is known at start.
namespace com.tinylabproductions.TLPGame.Init {
  public interface IImmediateConfig {}
}
