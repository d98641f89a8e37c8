/*
 * Forwards one named Spine animation event to serialized code events by subscribing to the sibling
 * skeleton's animation state on start.
 */
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineEvents : MonoBehaviour, IMB_Start {
        [SerializeField] [SpineEvent]
        private string spineEventName;

        public void Start() {
            var animation = GetComponent<SkeletonAnimation>();
            // Subscription begins here, so events fired before Start are not forwarded.
            animation.state.Event += handleEvent;
        }

        private void handleEvent(TrackEntry entry, global::Spine.Event e) {
            // Matches by event name only, so other events from the same animation state are
            // ignored.
            if (e.Data.Name == spineEventName)
                codeEvents.invoke();
        }

        [SerializeField] [NotNull] [CreateDerived]
        private CodeEvent[] codeEvents = CodeEvent.empty;
    }
}
