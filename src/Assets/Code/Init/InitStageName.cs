/*
 * Named stages of game initialization, declared in their order of appearance.
 */
namespace Assets.Code.Init {
  public enum InitStageName {
    StartFetchConfigs,
    WaitingForConfigs,
    ParsingGameConfig,
    InitLORVARELGame,
    MiscInit,
    ModelsInit,
    LORVARELAdsInit,
    MainInitAds,
    MainInitScreens,
    MainInitPurchases,
    MainInitRest,
    GC
  }
}
