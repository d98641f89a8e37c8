// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer handlers that the host calls.
namespace UnityEngine.EventSystems {
  public interface IEventSystemHandler {}
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

  public class PointerEventData {
    public Vector2 position { get; set; }
    public GameObject pointerPress { get; set; }
  }
}
