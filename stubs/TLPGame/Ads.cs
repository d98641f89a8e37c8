// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.AdNetworks): ads; none to show unless a test gives one.
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;

namespace com.tinylabproductions.TLPGame.AdNetworks {
  public class RewardedResult {
    public readonly Future<bool> videoWatched;
    public RewardedResult(Future<bool> videoWatched) => this.videoWatched = videoWatched;
  }

  public class TLPAds {
    readonly RxRef<Option<bool>> loaded = new RxRef<Option<bool>>(F.none<bool>());
    public IRxVal<bool> hasRewarded => loaded.map(o => o.isSome);

    // Test-only: a rewarded ad is loaded; showing it reports the video as watched or not.
    public void giveRewarded(bool watched = true) => loaded.value = F.some(watched);

    public Option<RewardedResult> showRewarded(string placement) {
      foreach (var watched in loaded.value) {
        loaded.value = F.none<bool>();
        var f = Future<bool>.async(out var p);
        p.complete(watched);
        return F.some(new RewardedResult(f));
      }
      return F.none<RewardedResult>();
    }
  }

  public static class IncentivizedScreenHelper {
    public static IRxVal<bool> hasIncentivized(IRxVal<Option<TLPAds>> adsRx) =>
      adsRx.flatMap(o => o.fold(RxVal.cached(false), ads => ads.hasRewarded));
  }
}
