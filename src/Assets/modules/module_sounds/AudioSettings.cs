using com.tinylabproductions.TLPLib.Data;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// The player's sound setting, kept in prefs.
  /// </summary>
  public static class AudioSettings {
    public static readonly PrefVal<bool> soundsEnabled = PrefVal.player.boolean("sounds-enabled", true);
  }
}
