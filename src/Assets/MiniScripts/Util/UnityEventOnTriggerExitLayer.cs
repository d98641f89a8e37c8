/*
 * When a 2D collider leaves this trigger and its object's layer is in layerMask, this invokes the
 * code events, then the collision events with the leaving object, then the UnityEvent. With
 * onlyOnce set, this happens at most once.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.MiniScripts.Util {
  public class UnityEventOnTriggerExitLayer : MonoBehaviour, IMB_OnTriggerExit2D {
    [SerializeField] private LayerMask layerMask;
    [FormerlySerializedAs("onTrigger")] [SerializeField]
    private UnityEvent unityEvent;

    [SerializeField] private bool onlyOnce = true;

    [SerializeField] [CreateDerived] [NotNull]
    private CodeEvent[] codeEvents = CodeEvent.empty;

    [CreateDerived] [NotNull] [SerializeField]
    private CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;

    private bool triggered;

    public void OnTriggerExit2D(Collider2D collision) {
      if (!enabled) return;
      // Entries in codeEventCollision alone do not pass this check; at least the UnityEvent or
      // codeEvents must be set.
      if (unityEvent == null && !codeEvents.isSet()) return;
      if (onlyOnce && triggered) return;
      var layer = collision.gameObject.layer;
      // An object on layer 8 gives bit 256, and it passes only if the mask includes layer 8.
      if ((1 << layer & (int) layerMask) == 0) return;
      // The flag is set before any event runs, so with onlyOnce a nested exit raised by those
      // events will not fire again.
      triggered = true;
      codeEvents.invoke();
      codeEventCollision.invoke(collision.gameObject);
      unityEvent?.Invoke();
    }
  }
}
