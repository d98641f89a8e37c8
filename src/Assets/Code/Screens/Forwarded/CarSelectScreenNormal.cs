/*
 * Declares an abstract car-selection screen whose concrete subclasses must build an Init from the
 * shared game services passed in.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Code.Screens.Forwarded;
using com.tinylabproductions.TLPGame.AdNetworks;
using com.tinylabproductions.TLPGame.Analytics;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using Assets.Code.Cars.Customizable;

#pragma warning disable 1591
namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// Adds no state or logic of its own; subclasses only have to implement createScreen.
  /// </summary>
  public abstract class CarSelectScreenNormal : CarSelectScreenBase {
    /// <summary>
    /// Car unlocks and promotion are Options that may be absent, ads arrive as a Future, and mouse
    /// and purchase availability are reactive values that can change later.
    /// </summary>
    public abstract Init createScreen(
      WorldModel world, IGameSpecificConfig config, Future<TLPAds> adsF, TLPAnalytics analytics,
      Option<CarUnlocksController> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
      Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory
    );
  }
}
