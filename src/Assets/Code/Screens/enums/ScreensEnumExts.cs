/*
 * Maps spaced, human-readable screen names to ScreensEnum values and supplies a Str instance for
 * printing those values.
 */
using com.tinylabproductions.TLPLib.Data.typeclasses;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Screens.enums {
  [PublicAPI]
  public static class ScreensEnumExts {
    /// <summary>
    /// Drops the error text, so any unknown name becomes None.
    /// </summary>
    public static Option<ScreensEnum> parseScreensEnum(this string name) => parseScreensEnumE(name).rightValue;

    /// <summary>
    /// Matching is exact and case-sensitive: "car select" falls to the default and returns a Left
    /// that quotes the input.
    /// </summary>
    public static Either<string, ScreensEnum> parseScreensEnumE(this string name) {
      switch (name) {
        case "Start": return Either<string, ScreensEnum>.Right(ScreensEnum.Start);
        case "Car Select": return Either<string, ScreensEnum>.Right(ScreensEnum.CarSelect);
        case "Level Select": return Either<string, ScreensEnum>.Right(ScreensEnum.LevelSelect);
        case "World Select": return Either<string, ScreensEnum>.Right(ScreensEnum.WorldSelect);
        case "World Unlock": return Either<string, ScreensEnum>.Right(ScreensEnum.WorldUnlock);
        case "No Ads": return Either<string, ScreensEnum>.Right(ScreensEnum.NoAds);
        case "Play": return Either<string, ScreensEnum>.Right(ScreensEnum.Play);
        case "Level Finished": return Either<string, ScreensEnum>.Right(ScreensEnum.LevelFinished);
        case "Parental Gate": return Either<string, ScreensEnum>.Right(ScreensEnum.ParentalGate);
        case "Settings": return Either<string, ScreensEnum>.Right(ScreensEnum.Settings);
        default: return Either<string, ScreensEnum>.Left($"Unknown screen name '{name}'");
      }
    }

    /// <summary>
    /// Prints the enum member name, so CarSelect prints as "CarSelect", which parseScreensEnum
    /// rejects because it expects "Car Select"; only single-word names round-trip.
    /// </summary>
    public static readonly Str<ScreensEnum> str = new Str.LambdaStr<ScreensEnum>(a => a.ToString());
  }
}
