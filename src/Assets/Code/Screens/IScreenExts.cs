/*
 * Screen helpers: an analytics name that joins the base name and an optional suffix with a space,
 * and a test of whether the screen's type is in a collection.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPLib.Extensions;

namespace Assets.Code.Screens {
  public static class IScreenExts {

    public static string analyticsScreenName(this IScreen screen) =>
      screen.baseScreenName.joinOpt(screen.nameSuffix, " ");

    public static bool isScreenNameInList<C>(this IScreen screen, C list)
    where C : IEnumerable<ScreensEnum> =>
      list.Contains(screen.screenType);
  }
}
