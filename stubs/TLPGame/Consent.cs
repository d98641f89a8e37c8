// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.user_consent): the player's consent, kept in PlayerPrefs.
using UnityEngine;

namespace com.tinylabproductions.TLPGame.user_consent {
  public static class GlobalConsent {
    public static readonly Setting dataCollectionAllowedGlobal = new Setting("consent-data-collection", true);

    public class Setting {
      readonly string key;
      readonly bool defaultValue;
      public Setting(string key, bool defaultValue) { this.key = key; this.defaultValue = defaultValue; }

      public bool value {
        get => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        set => PlayerPrefs.SetInt(key, value ? 1 : 0);
      }
      public void save() => PlayerPrefs.Save();
    }
  }
}
