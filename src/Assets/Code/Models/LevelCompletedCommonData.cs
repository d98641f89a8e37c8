/*
 * Holds the results of one ended level run. On construction it increments either a persisted
 * finished-level count or a loss counter owned by the caller.
 */
using com.tinylabproductions.TLPLib.Data;

namespace Assets.Code.Models {
  public class LevelCompletedCommonData {
    public readonly float time;
    public readonly float averageFPS;
    public readonly float distance;
    public readonly float maxSpeed;
    public readonly bool testModeRestart;
    public readonly PrefVal<uint> finishedTimes;
    public readonly CoinsReward coinsReward;
    private readonly LevelCompleteState state;

    public LevelCompletedCommonData(
      float time, float averageFps, float distance, float maxSpeed, bool testModeRestart,
      Ref<uint> timesPlayerLost, CoinsReward coinsReward, LevelCompleteState state
    ) {
      this.time = time;
      averageFPS = averageFps;
      this.distance = distance;
      this.maxSpeed = maxSpeed;
      this.testModeRestart = testModeRestart;
      this.coinsReward = coinsReward;
      this.state = state;

      // Each construction changes one counter, so create one instance per level end. The loss
      // counter rises for any state other than FinishedLost or FinishedWon.
      finishedTimes = PrefVal.player.uinteger(FINISHED_TIMES, 0);
      if (levelFinished) finishedTimes.value++;
      else timesPlayerLost.value += 1;
    }

    private const string FINISHED_TIMES = "finished-times";

    /// <summary>
    /// A level counts as finished whether it was won or lost.
    /// </summary>
    public bool levelFinished => state == LevelCompleteState.FinishedLost ||
                                 state == LevelCompleteState.FinishedWon;

    public bool levelWon => state == LevelCompleteState.FinishedWon;
  }
}
