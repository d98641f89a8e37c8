using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Data;

namespace Assets.Code.Screens.PlayScreen.Init {
  /// <summary>
  /// How often the player has played and lost a level, kept in prefs.
  /// </summary>
  public class LevelParams {
    public readonly PrefVal<uint> timesPlayerLostThisLevel, timesPlayerPlayedThisLevel;
    public readonly LevelNumber levelNumber;

    public LevelParams(WorldModel world, LevelId levelId) {
      levelNumber = new LevelNumber(levelId);
      timesPlayerLostThisLevel = PrefVal.player.uinteger($"world-{world.name}-level-{levelId.id}-lost", 0);
      timesPlayerPlayedThisLevel = PrefVal.player.uinteger($"world-{world.name}-level-{levelId.id}-played", 0);
    }
  }
}
