/*
 * Keeps the coin balance in a player pref and mirrors it in a reactive value for views to follow.
 * Every change goes through set, which writes the pref first and then the reactive value.
 */
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// The player's coins, kept in prefs; spending never takes the balance below zero.
  /// </summary>
  public class CoinsBalance {
    readonly PrefVal<uint> pref;
    readonly RxRef<int> _coins;
    public IRxVal<int> coins => _coins;

    public CoinsBalance(uint startingCoins) {
      pref = PrefVal.player.uinteger("coins", startingCoins);
      _coins = new RxRef<int>((int) pref.value);
    }

    public void add(int amount) => set(_coins.value + amount);

    public bool trySpend(int amount) {
      // Spending more than the balance changes nothing. For example, with 200 coins, trySpend(300)
      // returns false and 200 coins remain.
      if (_coins.value < amount) return false;
      set(_coins.value - amount);
      return true;
    }

    void set(int coins) {
      pref.value = (uint) coins;
      _coins.value = coins;
    }
  }
}
