/*
 * Keeps an observable integer that starts at startingNumber and fires lists of code events when
 * the value meets configured conditions. In Awake it creates the value and, for each OnNumber
 * entry, subscribes a filter that invokes that entry's events whenever a new value passes the
 * entry's comparison. changeNumber and addNumber write the value and so drive these checks. Both
 * need Awake to have run, because _number is null before then.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class NumericEvent : MonoBehaviour, IMB_Awake {
    [SerializeField] private int startingNumber;
    [SerializeField] private OnNumber[] onNumberEvents;

    private IRxRef<int> _number;

    [Inspect]
    [ReadOnly]
    [Expandable(false)]
    public IRxVal<int> number => _number;

    // ReSharper disable once InconsistentNaming
    public void Awake() {
      _number = RxRef.a(startingNumber);

      foreach (var evt in onNumberEvents) {
        _number
          .filter(number => evt.Compare(number))
          .subscribe(gameObject, _ => evt.codeEvents.invoke());
      }
    }

    public void changeNumber(int number) => _number.value = number;
    /// <summary>
    /// If the value is 3, addNumber(2) makes it 5, which fires an entry set to GreaterThan 4 but
    /// not one set to Equal 3.
    /// </summary>
    public void addNumber(int number) => _number.value += number;

    public enum Comparers {
      Equal,
      GreaterThan,
      LessThan
    }

    [Serializable]
    class OnNumber {
      [SerializeField] public int number;
      [SerializeField] private Comparers comparer = Comparers.Equal;

      [CreateDerived]
      [NotNull] [SerializeField] public CodeEvent[] codeEvents = CodeEvent.empty;

      /// <summary>
      /// The incoming value is the left operand: with LessThan and number 0, the value -1 passes
      /// and 0 does not.
      /// </summary>
      public bool Compare(int number) {
        switch (comparer) {
          case Comparers.Equal: return number == this.number;
          case Comparers.GreaterThan: return number > this.number;
          case Comparers.LessThan: return number < this.number;
        }

        // Reached only for a comparer value outside the three defined ones.
        return false;
      }
    }
  }
}
