/*
 * Fires its child events only when a per-level count passes a configured comparison. Counts read
 * zero until the play screen initializes, then track that level's lost and played values, which
 * onEvent compares against the threshold.
 */
using Assets.Code.Screens.PlayScreen;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Compare;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.events {
  public class CodeEventFilter : CodeEvent {
    /// <summary>
    /// Any value other than TimesPlayerLostThisLevel picks the played count, which goes in as the
    /// left operand: lost count 3 with a greater-than operator against 2 passes.
    /// </summary>
    static bool compare(uint compareAgainst, uint timesPlayerLost, uint timesPlayerPlayed, Operator op, NumberToCompare numberToCompare) =>
      OperatorUtils.compare(
        op, 
        numberToCompare == NumberToCompare.TimesPlayerLostThisLevel
          ? timesPlayerLost
          : timesPlayerPlayed,
        compareAgainst
      );

    /// <summary>
    /// Stays at zero until the play screen callback replaces it.
    /// </summary>
    Val<uint> timesPlayerLostThisLevel = RxVal.cached(0u);
    Val<uint> timesPlayerPlayedThisLevel = RxVal.cached(0u);

    public void Awake() {
      PlayScreen.onPlayScreenInitialized(playScreen => {
        timesPlayerLostThisLevel = playScreen.levelParams.timesPlayerLostThisLevel;
        timesPlayerPlayedThisLevel = playScreen.levelParams.timesPlayerPlayedThisLevel;
      });
    }

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] _events = empty;

    [SerializeField]
    NumberToCompare _numberToCompare;
    [SerializeField]
    Operator _operator;
    [SerializeField]
    uint _compareAgainst;

    
    public override void onEvent() {
      if (compare(_compareAgainst, timesPlayerLostThisLevel.value, timesPlayerPlayedThisLevel.value, _operator, _numberToCompare))
        _events.invoke();
    }
  }
}
