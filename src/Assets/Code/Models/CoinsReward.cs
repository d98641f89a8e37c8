/*
 * Read-only value pairing a level's coin reward options with an optional count of coins collected
 * in the level, equal and hashed by both fields.
 */
using System;
using com.tinylabproductions.TLPLib.Functional;

namespace Assets.Code.Models
{
    public class CoinsReward : IEquatable<CoinsReward>
    {
        public readonly Level.CoinsRewardOptions options;
        public readonly Option<uint> coinsCollectedInLevelOpt;

        public CoinsReward(
            Level.CoinsRewardOptions options,
            Option<uint> coinsCollectedInLevelOpt
        )
        {
            this.options = options;
            this.coinsCollectedInLevelOpt = coinsCollectedInLevelOpt;
        }

        public override string ToString() =>
            $"CoinsReward(" +
            $"options: {options}, " +
            $"coinsCollectedInLevelOpt: {coinsCollectedInLevelOpt}" +
            $")";

        /// <summary>
        /// Mixes in each field hash by multiplying the running value by 397 and XORing; unchecked
        /// lets it wrap. Hashes 5 and 7 give 5*397 = 1985, then 1985^7 = 1990.
        /// </summary>
        public override int GetHashCode() {
            int hash = 0;
            unchecked {
                hash = (hash * 397) ^ (options == null ? 0 : options.GetHashCode());
                hash = (hash * 397) ^ coinsCollectedInLevelOpt.GetHashCode();
            }
            return hash;
        }

        public bool Equals(CoinsReward other) =>
            options.Equals(other.options) &&
            coinsCollectedInLevelOpt.Equals(other.coinsCollectedInLevelOpt);

        /// <summary>
        /// Any object that is not a CoinsReward is unequal.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is CoinsReward && Equals((CoinsReward) obj);
        }

        /// <summary>
        /// Static object.Equals gives true for two nulls and false for one, else calls
        /// Equals(object), so both operators compare by value.
        /// </summary>
        public static bool operator ==(CoinsReward left, CoinsReward right) =>
            Equals(left, right);
        public static bool operator !=(CoinsReward left, CoinsReward right) =>
            !Equals(left, right);
    }
}
