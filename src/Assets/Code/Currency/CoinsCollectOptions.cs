/*
 * Whether collected coins wait for the level reward or are added instantly.
 */
namespace Assets.Code.Currency {
  public enum CoinsCollectOptions : byte {
    CollectedForLevelReward,
    InstantlyAddedToPlayerCoins
  }
}
