using System.Text.RegularExpressions;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.screen_controller {
  /// <summary>
  /// A screen shown by activating its game object; its analytics name is the spaced enum name
  /// ("World Select") followed by the optional suffix.
  /// </summary>
  public abstract class DefaultScreen : IUsableScreen<ScreensEnum> {
    public ScreensEnum screenType { get; }
    public string baseScreenName { get; }
    public Option<string> nameSuffix { get; }
    public Option<IScreenAssociatedScene> associatedScene { get; set; } = F.none<IScreenAssociatedScene>();
    public abstract GameObject gameObject { get; }

    protected DefaultScreen(ScreensEnum screenType, string nameSuffix = null) {
      this.screenType = screenType;
      baseScreenName = Regex.Replace(screenType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
      this.nameSuffix = F.opt(nameSuffix);
    }

    public string analyticsScreenName() => IScreenExts.analyticsScreenName(this);

    public virtual void onEnter() => gameObject.SetActive(true);
    public virtual void disable() => gameObject.SetActive(false);
    public virtual bool handleBack() => false;

    public override string ToString() => analyticsScreenName();
  }
}
