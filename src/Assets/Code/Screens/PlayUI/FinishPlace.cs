/*
 * Works out the player's finishing place and reports it through a subject to both the given action
 * and the finish counter once the play state becomes FINISHED.
 */
namespace Assets.Code.Screens.PlayUI {
  using com.tinylabproductions.TLPLib.Concurrent;
  using com.tinylabproductions.TLPLib.dispose;
  using com.tinylabproductions.TLPLib.Reactive;

  using Models;
  using Utils;

  using UnityEngine;

  public static class FinishPlace {
    public static void create(IDisposableTracker tracker, GameObject gameObject, FinishPlaceCounter finishCounter, bool requireFirstPlace, IRxVal<PlayScreen.PlayState> playState, System.Act<FinishData> onRaceFinishedAction) {
      var onRaceFinished = new Subject<FinishData>();
      onRaceFinished.subscribe(tracker, onRaceFinishedAction);
      uint place = 1;
      // The search runs one frame later, so only CarAutoPlay objects present then add to the
      // place.
      ASync.NextFrame(gameObject, () => {
        var carAutoPlays = Object.FindObjectsOfType<CarAutoPlay>();
        foreach (var carAutoPlay in carAutoPlays) {
          carAutoPlay.finished.subscribe(tracker, b => {
            if (b) place++;
          });
        }
      });
      playState.subscribe(tracker, state => {
        if (state == PlayScreen.PlayState.FINISHED) {
          // With requireFirstPlace, only place 1 is right. For example, if two cars finished
          // first, the place is 3 and right is false.
          var right = !requireFirstPlace || place <= 1;
          onRaceFinished.push(new FinishData(place, right));
        }
      });
      finishCounter.init(onRaceFinished);
    }
  }
}
