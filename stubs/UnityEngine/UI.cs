// Stand-in for the Unity engine (UnityEngine.UI, UIBehaviour, RectTransform): UI rectangles, graphics, buttons, scroll rects.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
  // Anchors and pivot at the centre: its rect is sizeDelta around its position.
  public sealed class RectTransform : Transform {
    Vector2 _sizeDelta = new Vector2(100, 100);
    public Vector2 sizeDelta { get => _sizeDelta; set { _sizeDelta = value; changed(); } }
    public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

    void changed() {
      if (gameObject == null) return;
      foreach (var b in gameObject.GetComponents<UIBehaviour>())
        if (b.onEnabled) Host.call(b, "OnRectTransformDimensionsChange");
    }
  }
}

namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    protected virtual void OnEnable() {}
    protected virtual void OnRectTransformDimensionsChange() {}
  }
}

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    public Color color { get; set; } = Color.white;
  }

  public class Text : Graphic {
    public string text { get; set; } = "";
  }

  public class Image : Graphic {
    public Sprite sprite { get; set; }
  }

  public class Button : UIBehaviour, IPointerClickHandler {
    public UnityEvent onClick { get; set; } = new UnityEvent();
    public void OnPointerClick(PointerEventData eventData) {
      if (isActiveAndEnabled) onClick.Invoke();
    }
  }

  // Horizontal normalized position: 0 with the content's left edge at the view's left edge, 1 with its right edge at
  // the view's right edge; the content is a child of the view.
  [RequireComponent(typeof(RectTransform))]
  public class ScrollRect : UIBehaviour {
    public RectTransform content { get; set; }
    public RectTransform viewport { get; set; }
    RectTransform view => viewport ? viewport : (RectTransform) transform;

    (float viewMin, float contentMin, float hidden) span {
      get { Rect v = view.rect, c = content.rect; return (v.x, content.localPosition.x + c.x, c.width - v.width); }
    }
    public float horizontalNormalizedPosition {
      get { var (viewMin, contentMin, hidden) = span; return hidden > 0 ? (viewMin - contentMin) / hidden : viewMin > contentMin ? 1 : 0; }
      set { var (viewMin, contentMin, hidden) = span; content.localPosition += new Vector3(viewMin - value * hidden - contentMin, 0, 0); }
    }
  }
}
