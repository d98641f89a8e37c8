using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPLib.Functional;

namespace Assets.Code.Screens {
  public interface IScreen {
    ScreensEnum screenType { get; }
    string baseScreenName { get; }
    Option<string> nameSuffix { get; }
    /// <summary>
    /// A scene hidden while the screen is not shown.
    /// </summary>
    Option<IScreenAssociatedScene> associatedScene { get; }
  }
}
