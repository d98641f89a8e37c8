using System.Linq;
using com.tinylabproductions.TLPGame.tlpiab;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// A world's progress, kept in prefs under its name: whether it is unlocked and, per level, a
  /// bit set of completed (1) and achievements 1 to 4 (2, 4, 8, 16). Levels open one after another.
  /// </summary>
  public class WorldModel {
    public readonly WorldData data;
    public readonly Option<IAPState> purchaseInfoOpt;
    readonly PrefVal<bool> unlockedPref;
    readonly PrefVal<uint>[] levelPrefs;
    readonly RxRef<bool> _unlocked;
    readonly RxRef<int> _levelsCompleted = new RxRef<int>(0), _totalStars = new RxRef<int>(0);

    public WorldModel(WorldData data, Option<IAPState> purchaseInfoOpt) {
      this.data = data;
      this.purchaseInfoOpt = purchaseInfoOpt;
      unlockedPref = PrefVal.player.boolean($"world-{data.name}-unlocked", !data.locked);
      _unlocked = new RxRef<bool>(unlockedPref.value);
      levelPrefs = Enumerable.Range(0, data.levels.Length)
        .Select(i => PrefVal.player.uinteger($"world-{data.name}-level-{i}", 0u)).ToArray();
      updateTotals();
    }

    public string name => data.name;
    public int totalLevels => levelPrefs.Length;
    public IRxVal<bool> unlocked => _unlocked;
    public IRxVal<int> levelsCompleted => _levelsCompleted;
    public IRxVal<int> totalStars => _totalStars;

    public void unlock() => _unlocked.value = unlockedPref.value = true;

    public bool isCompleted(LevelId levelId) => (levelPrefs[levelId.id].value & 1) != 0;

    public Tpl<bool, bool, bool, bool> getCompletedAchievements(LevelId levelId) {
      var bits = levelPrefs[levelId.id].value;
      return F.t((bits & 2) != 0, (bits & 4) != 0, (bits & 8) != 0, (bits & 16) != 0);
    }

    /// <summary>
    /// The first level of an unlocked world is always playable, every other one once the level
    /// before it is completed.
    /// </summary>
    public bool canPlayLevel(LevelId levelId) =>
      _unlocked.value && levelId.id >= 0 && levelId.id < totalLevels
      && (levelId.id == 0 || isCompleted(new LevelId(levelId.id - 1)));

    /// <summary>
    /// Marks the level completed with achievements 1 to stars (the 4th is the special one); the
    /// best result is kept.
    /// </summary>
    public void completeLevel(LevelId levelId, int stars) {
      var bits = 1u;
      for (var i = 0; i < stars && i < 4; i++) bits |= 2u << i;
      levelPrefs[levelId.id].value |= bits;
      updateTotals();
    }

    void updateTotals() {
      _levelsCompleted.value = levelPrefs.Count(p => (p.value & 1) != 0);
      _totalStars.value = levelPrefs.Sum(p => Enumerable.Range(1, 4).Count(bit => (p.value & (1u << bit)) != 0));
    }
  }
}
