// Stand-in for the Unity engine (UnityEngine.EventSystems): pointer handlers that the host calls.
namespace UnityEngine.EventSystems {
  public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

  public class PointerEventData {
    public Vector2 position { get; set; }
  }
}
