/*
 * Pairs the common level results with an achievement star count and gives the pair value equality
 * over both fields.
 */
using System;

namespace Assets.Code.Models {
  public class LevelCompletedNormalData : IEquatable<LevelCompletedNormalData> {
    public readonly LevelCompletedCommonData commonData;
    public readonly int achievementStars;

    public LevelCompletedNormalData(LevelCompletedCommonData commonData, int achievementStars) {
      this.commonData = commonData;
      this.achievementStars = achievementStars;
    }

    public override string ToString() => 
      $"LevelCompletedNormalData(commonData: {commonData}, achievementStars: {achievementStars})";

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        // With commonData hash h and 3 stars, the result is (h*397)^3, and a null commonData
        // contributes 0.
        hashCode = (hashCode*397) ^ (commonData != null ? commonData.GetHashCode() : 0);
        hashCode = (hashCode*397) ^ achievementStars;
        return hashCode;
      }
    }

    /// <summary>
    /// commonData is compared with its own Equals, which LevelCompletedCommonData does not
    /// override, so two instances match only when they share the same commonData object.
    /// </summary>
    public bool Equals(LevelCompletedNormalData other) =>
      commonData.Equals(other.commonData) &&
      achievementStars == other.achievementStars;

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is LevelCompletedNormalData && Equals((LevelCompletedNormalData) obj);
    }

    /// <summary>
    /// The static object.Equals returns true for two nulls and false for one null, and otherwise
    /// calls the override above.
    /// </summary>
    public static bool operator ==(
      LevelCompletedNormalData left, LevelCompletedNormalData right
    ) => Equals(left, right);

    public static bool operator !=(
      LevelCompletedNormalData left, LevelCompletedNormalData right
    ) => !Equals(left, right);
  }
}
