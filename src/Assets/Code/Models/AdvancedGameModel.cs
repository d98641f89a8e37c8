using System;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// Fuel for advanced worlds: a level start spends one, and below maximum one comes back every
  /// refill interval, counted from when the fuel first dropped. Kept in prefs.
  /// </summary>
  public class AdvancedGameModel {
    public readonly int maxFuel;
    public readonly TimeSpan refillInterval;
    readonly PrefVal<uint> fuelPref;
    readonly PrefVal<DateTime> refillStart;
    readonly RxRef<int> _currentFuel;
    public IRxVal<int> currentFuel => _currentFuel;

    public AdvancedGameModel(int maxFuel, TimeSpan refillInterval) {
      this.maxFuel = maxFuel;
      this.refillInterval = refillInterval;
      fuelPref = PrefVal.player.uinteger("fuel", (uint) maxFuel);
      refillStart = PrefVal.player.dateTime("fuel-refill-start", DateTime.Now);
      _currentFuel = new RxRef<int>((int) fuelPref.value);
      update(DateTime.Now);
    }

    public TimeSpan timeTillRefill() {
      var left = refillInterval - (DateTime.Now - refillStart.value);
      return left < TimeSpan.Zero ? TimeSpan.Zero : left;
    }

    /// <summary>
    /// Adds the fuel that the time passed since the refill start has brought back.
    /// </summary>
    public void update(DateTime now) {
      while (_currentFuel.value < maxFuel && now - refillStart.value >= refillInterval) {
        refillStart.value += refillInterval;
        setFuel(_currentFuel.value + 1);
      }
    }

    public bool trySpendFuel() {
      if (_currentFuel.value <= 0) return false;
      if (_currentFuel.value >= maxFuel) refillStart.value = DateTime.Now;
      setFuel(_currentFuel.value - 1);
      return true;
    }

    public void refill() => setFuel(maxFuel);

    void setFuel(int fuel) {
      fuelPref.value = (uint) fuel;
      _currentFuel.value = fuel;
    }
  }
}
