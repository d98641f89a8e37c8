/*
 * Identifiers for every screen the screen controller can show. They cover the menus, shops,
 * gameplay, mini-games and car customization. Values follow declaration order.
 */
namespace Assets.Code.Screens.enums {
  public enum ScreensEnum {
    Start, CarSelect, LevelSelect, WorldSelect, WorldUnlock, CarUnlock, NoAds, Play, LevelFinished, Loading,
    ParentalGate, Settings, Lottery, Currency, PonyCustomize, AdvancedLevelInfo, BuyBox, BuyCoins, DailyReward,
    FinishedAllLevels, MoreGames, About, PuzzleSolve, MiniGames, MiniGamePuzzle, MiniGameMemory, MiniGameColoringBook,
    MiniGameColoring, MiniGameBalloonPopping, MiniGameMatchShapes, CarCustomization
  }
}
