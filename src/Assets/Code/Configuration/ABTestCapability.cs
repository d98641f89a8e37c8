/*
 * Byte-backed list of settings an A/B test can vary. Values follow declaration order, so
 * reordering renumbers them.
 */
using JetBrains.Annotations;

namespace Assets.Code.Configuration {
  public enum ABTestCapability : byte {
    FPS,
    RewardedAdRequiredToWinACar,
    SubscriptionCountdownTime,
    SubscriptionPitchText,
    MiniGamesButtonType,
    MiniGamesMonetization,
    SubscriptionKeyMovementType,
    FallbackBanners,
    CarCustomization,
    PercentOfCarPartsUnlockedFromGroupByDefault
  }
}
