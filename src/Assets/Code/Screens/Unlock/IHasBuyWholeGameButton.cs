/*
 * Screen contract for screens showing a buy-whole-game button. Besides the button, it exposes a
 * settable active flag and whether a price is available.
 */
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Components;

namespace Assets.Code.Screens.Unlock {
  public interface IHasBuyWholeGameButton :
    IUsableScreen<ScreensEnum>, IUsableScreen, IScreen, IScreen<ScreensEnum>
  {
    UIClickForwarder buyAllContent { get; }
    bool buyAllContentActive { get; set; }
    bool buyAllContentHasPrice { get; }
  }
}
