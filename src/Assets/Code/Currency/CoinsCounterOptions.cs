/*
 * Whether the counter shows the player's total coins or this level's.
 */
namespace Assets.Code.Currency {
  public enum CoinsCounterOptions : byte {
    ShowAllPlayersCoins,
    ShowCoinsCollectedInLevel
  }
}
