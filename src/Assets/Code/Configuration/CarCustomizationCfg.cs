/*
 * Immutable value that bundles car customization settings: the part unlocks config, the
 * default-unlock percentage config and a base coin price. Equality compares all three fields, and
 * the hash mixes those same three fields, so equal values always hash alike.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  public struct CarCustomizationCfg : IEquatable<CarCustomizationCfg> {
    public readonly PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg;
    public readonly PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault;
    public readonly uint baseCoinPrice;

    public CarCustomizationCfg(PartUnlocksForAllCarsCfg partUnlocksForAllCarsCfg, PercentOfCarPartsUnlockedFromGroupByDefault percentOfCarPartsUnlockedFromGroupByDefault, uint baseCoinPrice) {
      this.partUnlocksForAllCarsCfg = partUnlocksForAllCarsCfg;
      this.percentOfCarPartsUnlockedFromGroupByDefault = percentOfCarPartsUnlockedFromGroupByDefault;
      this.baseCoinPrice = baseCoinPrice;
    }

    public override string ToString() => $"CarCustomizationCfg(partUnlocksForAllCarsCfg: {partUnlocksForAllCarsCfg}, percentOfCarPartsUnlockedFromGroupByDefault: {percentOfCarPartsUnlockedFromGroupByDefault}, baseCoinPrice: {baseCoinPrice})";

    public override int GetHashCode() {
      // Starting from zero, the first step leaves just the unlocks config's hash.
      int hash = 0;
      hash = (hash * 397) ^ partUnlocksForAllCarsCfg.GetHashCode();
      hash = (hash * 397) ^ percentOfCarPartsUnlockedFromGroupByDefault.GetHashCode();
      // In the default unchecked context, prices above int.MaxValue wrap to negative, for example
      // 3000000000 becomes -1294967296. This only affects hashing, not equality.
      hash = (hash * 397) ^ (int) baseCoinPrice;
      return hash;
    }

    public bool Equals(CarCustomizationCfg other) => this.partUnlocksForAllCarsCfg.Equals(other.partUnlocksForAllCarsCfg) && this.percentOfCarPartsUnlockedFromGroupByDefault.Equals(other.percentOfCarPartsUnlockedFromGroupByDefault) && this.baseCoinPrice == other.baseCoinPrice;

    /// <summary>
    /// Null or any other boxed type yields false, never an exception.
    /// </summary>
    public override bool Equals(object obj) => ReferenceEquals(null, obj) == false && ((obj is CarCustomizationCfg) && Equals((CarCustomizationCfg) obj));

    public static bool operator ==(CarCustomizationCfg left, CarCustomizationCfg right) => left.Equals(right);

    public static bool operator !=(CarCustomizationCfg left, CarCustomizationCfg right) => !left.Equals(right);
  }
}
