using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Code.Screens.Forwarded;
using com.beltelor.TLPGame.AdNetworks;
using com.beltelor.TLPGame.Analytics;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Assets.Code.Cars.Customizable;

#pragma warning disable 1591
namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// Base for selection screens of the normal kind; adds only the factory signature below, so each
  /// concrete normal screen must supply its own setup from these dependencies.
  /// </summary>
  public abstract class CarSelectScreenNormal : CarSelectScreenBase {
    /// <summary>
    /// Ads arrive as a Future and may not be ready yet; car unlocks and the promotion are optional,
    /// so implementations must handle None.
    /// </summary>
    public abstract Init createScreen(
      WorldModel world, IGameSpecificConfig config, Future<TLPAds> adsF, TLPAnalytics analytics,
      Option<CarUnlocksController> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
      Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory
    );
  }
}
