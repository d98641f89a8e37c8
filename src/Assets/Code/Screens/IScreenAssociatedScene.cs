/*
 * Hides and unhides a screen's scene, and each call is given a log.
 */
using com.tinylabproductions.TLPLib.Logger;

namespace Assets.Code.Screens {
  public interface IScreenAssociatedScene {
    void hide(ILog log);
    void unhide(ILog log);
  }
}
