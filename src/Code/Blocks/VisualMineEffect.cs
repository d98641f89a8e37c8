/*
 * Holds inspector settings for a mining visual and has no behaviour of its own. The settings are
 * events for when the effect starts and stops, the tween parameters for rotating the tool, and the
 * sprite renderer it uses.
 */
using System;
using AdvancedInspector;
using Assets.modules.code_events;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class VisualMineEffect : MonoBehaviour {
    [SerializeField, CreateDerived, NotNull]
    CodeEvent[] _onStart = CodeEvent.empty;

    [SerializeField, CreateDerived, NotNull]
    CodeEvent[] _onStop = CodeEvent.empty;

    [SerializeField, NotNull]
    TweenParameters _toolRotateTweenParameters;

    [SerializeField, NotNull]
    SpriteRenderer _spriteRenderer;

    public TweenParameters toolRotateTweenParameters => _toolRotateTweenParameters;
    public SpriteRenderer spriteRenderer => _spriteRenderer;

    [Serializable]
    public class TweenParameters {
      [SerializeField]
      Transform[] _targets;

      [SerializeField]
      Vector3 _startValue;

      [SerializeField]
      Vector3 _endValue;

      [SerializeField]
      float _duration = 1;

      public Transform[] targets => _targets;
      public Vector3 startValue => _startValue;
      public Vector3 endValue => _endValue;
      public float duration => _duration;

      /// <summary>
      /// Prints start, end and duration, so a two-second tween ends with ": 2s".
      /// </summary>
      public override string ToString() => $"{_startValue} to {_endValue}: {_duration}s";
    }
    
    public CodeEvent[] onStart => _onStart;
    public CodeEvent[] onStop => _onStop;
  }
}
