// Stand-in for the Spine runtime (Spine): animation state with its events, skeleton, atlas and attachment types.
namespace Spine {
  public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

  public class AnimationState {
    public event TrackEntryEventDelegate Event;
    public TrackEntry current { get; private set; }

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
      current = new TrackEntry(trackIndex, animationName, loop);

    // Host-only: the animation reaches an event key.
    public void raise(string eventName) => Event?.Invoke(current, new Event(new EventData(eventName)));
  }

  public class TrackEntry {
    public readonly int TrackIndex;
    public readonly string animationName;
    public readonly bool Loop;
    public TrackEntry(int trackIndex, string animationName, bool loop) {
      TrackIndex = trackIndex; this.animationName = animationName; Loop = loop;
    }
  }

  public class EventData {
    public string Name { get; }
    public EventData(string name) => Name = name;
  }

  public class Event {
    public EventData Data { get; }
    public Event(EventData data) => Data = data;
  }

  public class Skeleton {}
  public class AtlasPage {}
  public class Attachment {}
}
