// Stand-in for the Spine runtime (Spine): animation state with its events, skeleton, atlas and attachment types.
namespace Spine {
  public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

  public class AnimationState {
    public event TrackEntryEventDelegate Event;

    // Host-only: the animation reaches an event key.
    public void raise(string eventName) => Event?.Invoke(new TrackEntry(), new Event(new EventData(eventName)));
  }

  public class TrackEntry {}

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
