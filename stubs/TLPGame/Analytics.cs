// Stand-in for the studio's game library (com.tinylabproductions.TLPGame.Analytics): analytics that records what it is sent.
using System.Collections.Generic;

namespace com.tinylabproductions.TLPGame.Analytics {
  public class AnalyticsEvent {
    public readonly string name;
    public readonly object[] args;
    public AnalyticsEvent(string name, params object[] args) { this.name = name; this.args = args; }
    public override string ToString() => $"{name}({string.Join(", ", args)})";
  }

  public class AE_ClaimDailyReward : AnalyticsEvent {
    public readonly uint day;
    public AE_ClaimDailyReward(uint day) : base("claim_daily_reward", day) => this.day = day;
  }

  public class AE_TLPAds_IncentivizedButtonRender : AnalyticsEvent {
    public AE_TLPAds_IncentivizedButtonRender(bool hasAd, string screen) : base("incentivized_button_render", hasAd, screen) {}
  }

  public class TLPAnalytics {
    public readonly List<AnalyticsEvent> reported = new List<AnalyticsEvent>();
    public void report(AnalyticsEvent e) => reported.Add(e);
  }
}
