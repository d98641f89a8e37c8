/*
 * Runs a timed effect object: when Unity starts it, the configured start events fire, then the
 * whole game object is destroyed after the set duration.
 */
#region

using AdvancedInspector;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using com.tinylabproductions.TLPLib.Components.Interfaces;

#endregion

namespace Code.Blocks {
  public class BlockEffect : MonoBehaviour, IMB_Start {
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] onStart = CodeEvent.empty;
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old field name.
    /// </summary>
    [SerializeField, FormerlySerializedAs("duration")] private float _duration = 1f;

    public float duration { get { return _duration; } }

    public void Start() {
      onStart.invoke();
      Destroy(gameObject, _duration);
    }
  }
}
