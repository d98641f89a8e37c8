// Stand-in for the Unity engine (UnityEngine.UI, UIBehaviour, RectTransform): UI rectangles, graphics, buttons, toggles, scroll rects, canvases.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
  // Its rect is sizeDelta plus the part of the parent's rect between the anchors; anchoredPosition is measured
  // from the anchors' point (weighted by the pivot) in the parent's rect.
  public sealed class RectTransform : Transform {
    public enum Axis { Horizontal, Vertical }
    Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _sizeDelta = new Vector2(100, 100);
    public Vector2 anchorMin { get => _anchorMin; set { _anchorMin = value; changed(); } }
    public Vector2 anchorMax { get => _anchorMax; set { _anchorMax = value; changed(); } }
    public Vector2 sizeDelta { get => _sizeDelta; set { _sizeDelta = value; changed(); } }
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

    Rect parentRect => parent is RectTransform p ? p.rect : default;
    Vector2 anchorPoint {
      get {
        var r = parentRect;
        return new Vector2(
          r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
          r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
      }
    }
    public Vector2 anchoredPosition {
      get => (Vector2) localPosition - anchorPoint;
      set { var a = anchorPoint; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
    }
    public Rect rect {
      get {
        var r = parentRect;
        float w = r.width * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = r.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
        return new Rect(-pivot.x * w, -pivot.y * h, w, h);
      }
    }
    public void SetSizeWithCurrentAnchors(Axis axis, float size) {
      var r = parentRect;
      sizeDelta = axis == Axis.Horizontal
        ? new Vector2(size - r.width * (anchorMax.x - anchorMin.x), sizeDelta.y)
        : new Vector2(sizeDelta.x, size - r.height * (anchorMax.y - anchorMin.y));
    }

    void changed() {
      if (gameObject == null) return;
      foreach (var b in gameObject.GetComponents<UIBehaviour>())
        if (b.onEnabled) Host.call(b, "OnRectTransformDimensionsChange");
    }
  }
}

namespace UnityEngine.EventSystems {
  public abstract class UIBehaviour : MonoBehaviour {
    public virtual bool IsActive() => isActiveAndEnabled;
    protected virtual void OnEnable() {}
    protected virtual void OnRectTransformDimensionsChange() {}
  }
}

namespace UnityEngine.UI {
  [RequireComponent(typeof(RectTransform))]
  public abstract class Graphic : UIBehaviour {
    public virtual Color color { get; set; } = Color.white;
    public bool raycastTarget { get; set; } = true;
    public RectTransform rectTransform => (RectTransform) transform;
  }
  public abstract class MaskableGraphic : Graphic {}

  public class Text : MaskableGraphic {
    public virtual string text { get; set; } = "";
    public int fontSize { get; set; } = 14;
  }

  public class Image : MaskableGraphic {
    public enum Type { Simple, Sliced, Tiled, Filled }
    public Sprite sprite { get; set; }
    public Type type { get; set; }
    float _fillAmount = 1;
    public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
  }

  // Not interactable when it, or a CanvasGroup above it (up to one that ignores its parents), says so.
  public class Selectable : UIBehaviour {
    public bool interactable { get; set; } = true;
    public Graphic targetGraphic { get; set; }
    public bool IsInteractable() {
      if (!interactable) return false;
      for (var t = transform; t != null; t = t.parent)
        foreach (var g in t.GetComponents<CanvasGroup>()) {
          if (!g.interactable) return false;
          if (g.ignoreParentGroups) return true;
        }
      return true;
    }
  }

  public class Button : Selectable, IPointerClickHandler {
    [Serializable] public class ButtonClickedEvent : UnityEvent {}
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    public virtual void OnPointerClick(PointerEventData eventData) {
      if (IsActive() && IsInteractable()) onClick.Invoke();
    }
  }

  public class Toggle : Selectable, IPointerClickHandler {
    [Serializable] public class ToggleEvent : UnityEvent<bool> {}
    public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
    bool _isOn = true;
    public bool isOn {
      get => _isOn;
      set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
    }
    public virtual void OnPointerClick(PointerEventData eventData) {
      if (IsActive() && IsInteractable()) isOn = !isOn;
    }
  }

  // Normalized positions: 0 with the content's low edge at the view's low edge, 1 with its high edge at the view's
  // high edge; the content is a child of the view.
  [RequireComponent(typeof(RectTransform))]
  public class ScrollRect : UIBehaviour {
    [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> {}
    public RectTransform content { get; set; }
    public RectTransform viewport { get; set; }
    public bool horizontal { get; set; } = true;
    public bool vertical { get; set; } = true;
    public Vector2 velocity { get; set; }
    public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    RectTransform view => viewport ? viewport : (RectTransform) transform;

    (float viewMin, float contentMin, float hidden) span(bool x) {
      Rect v = view.rect, c = content.rect;
      var p = content.localPosition;
      return x ? (v.x, p.x + c.x, c.width - v.width) : (v.y, p.y + c.y, c.height - v.height);
    }
    float normalized(bool x) {
      var (viewMin, contentMin, hidden) = span(x);
      return hidden > 0 ? (viewMin - contentMin) / hidden : viewMin > contentMin ? 1 : 0;
    }
    void setNormalized(bool x, float value) {
      var (viewMin, contentMin, hidden) = span(x);
      var d = viewMin - value * hidden - contentMin;
      content.localPosition += x ? new Vector3(d, 0, 0) : new Vector3(0, d, 0);
      onValueChanged.Invoke(normalizedPosition);
    }
    public float horizontalNormalizedPosition { get => normalized(true); set => setNormalized(true, value); }
    public float verticalNormalizedPosition { get => normalized(false); set => setNormalized(false, value); }
    public Vector2 normalizedPosition {
      get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
      set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
    }
    public void StopMovement() => velocity = Vector2.zero;
  }

  [RequireComponent(typeof(RectTransform))]
  public sealed class Canvas : Behaviour {}

  public sealed class CanvasGroup : Behaviour {
    public float alpha { get; set; } = 1;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
    public bool ignoreParentGroups { get; set; }
  }
}
