/*
 * Per-level counters a comparison can test: times lost or played.
 */
namespace Assets.Code.events {
  enum NumberToCompare : byte {
    TimesPlayerLostThisLevel,
    TimesPlayerPlayedThisLevel
  }
}
