using System;
using System.Linq;
using Assets.Code.Screens.PlayUI;
using Assets.Code.WorldBinding;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The root of a level prefab: the car it is played with and where that starts, its play UI
  /// layout, the car's health, the times that earn stars, the coins a win gives and the level part
  /// the asset swappers pick from. The running level is <see cref="instance"/>.
  /// </summary>
  public class Level : MonoBehaviour, IMB_Awake, IMB_OnDestroy {
    [Serializable] public class CoinsRewardOptions {
      public int coinsOnWin;
    }

    public static Level instance { get; private set; }

    [SerializeField, NotNull] BaseCar _car;
    [SerializeField, NotNull] Transform _carSpawn;
    [SerializeField, NotNull] StandardPlayUI _playUI;
    [SerializeField, Tooltip("0: no health, a head hit ends the run")] uint _startingHp;
    [SerializeField, Tooltip("each time (seconds) a win stays within earns one star more")] float[] _starTimes = new float[0];
    [SerializeField] CoinsRewardOptions _coinsReward = new CoinsRewardOptions();
    [SerializeField] WorldBindingLevelPart _worldBindingLp;

    public BaseCar car => _car;
    public Transform carSpawn => _carSpawn;
    public StandardPlayUI playUI => _playUI;
    public CoinsRewardOptions coinsReward => _coinsReward;
    public WorldBindingLevelPart worldBindingLp => _worldBindingLp;

    /// <summary>
    /// New health for each run.
    /// </summary>
    public Option<PlayerHp> startingHealth => _startingHp > 0 ? F.some(new PlayerHp(_startingHp)) : F.none<PlayerHp>();

    /// <summary>
    /// A win earns one star, and one more for each star time it stays within.
    /// </summary>
    public int starsFor(float time) => 1 + _starTimes.Count(t => time <= t);

    public void Awake() => instance = this;

    public void OnDestroy() {
      if (instance == this) instance = null;
    }
  }
}
