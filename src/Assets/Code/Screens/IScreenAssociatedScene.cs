using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Logger;

namespace Assets.Code.Screens {
  public interface IScreenAssociatedScene {
    RuntimeSceneRef sceneRef { get; }
    void hide(ILog log);
    void unhide(ILog log);
  }
}
