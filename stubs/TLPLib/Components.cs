// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Components.*): IMB_* message interfaces, UIClickForwarder, forwarders, carousel and swipe.
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Components.Swiping;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.tinylabproductions.TLPLib.Components.Interfaces {
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_OnDisable { void OnDisable(); }
  public interface IMB_OnDestroy { void OnDestroy(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
  public interface IMB_LateUpdate { void LateUpdate(); }
  public interface IMB_OnDrawGizmos { void OnDrawGizmos(); }
  public interface IMB_OnCollisionEnter2D { void OnCollisionEnter2D(Collision2D collision); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D collision); }
  public interface IMB_OnTriggerExit2D { void OnTriggerExit2D(Collider2D collision); }
  public interface IMB_OnCollisionStay2D { void OnCollisionStay2D(Collision2D collision); }
}

namespace com.tinylabproductions.TLPLib.Components {
  using com.tinylabproductions.TLPLib.Reactive;
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    public IObservable<Unit> onClick => _onClick;
    public void OnPointerClick(PointerEventData eventData) => _onClick.push(F.unit);
  }

  [Serializable] public class UIClickForwarderPrefab : TagPrefab<UIClickForwarder> {}
}

namespace com.tinylabproductions.TLPLib.Components.Forwarders {
  using com.tinylabproductions.TLPLib.Reactive;
  public class OnDestroyForwarder : MonoBehaviour, IMB_OnDestroy {
    readonly Subject<Unit> _onEvent = new Subject<Unit>();
    public IObservable<Unit> onEvent => _onEvent;
    public void OnDestroy() => _onEvent.push(F.unit);
  }

  public class OnDisableForwarder : MonoBehaviour, IMB_OnDisable {
    readonly Subject<Unit> _onEvent = new Subject<Unit>();
    public IObservable<Unit> onEvent => _onEvent;
    public void OnDisable() => _onEvent.push(F.unit);
  }
}

namespace com.tinylabproductions.TLPLib.Components.Swiping {
  using com.tinylabproductions.TLPLib.Reactive;
  public enum SwipeDirection : byte { Left, Right, Up, Down }

  // A pointer that goes down and comes up at least minDistance away is a swipe in the main direction it moved.
  public class SwipeMonoBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField] float minDistance = 50;
    readonly Subject<SwipeDirection> _swipe = new Subject<SwipeDirection>();
    Option<Vector2> downAt = Option<Vector2>.None;
    public IObservable<SwipeDirection> swipe => _swipe;
    public void OnPointerDown(PointerEventData eventData) => downAt = F.some(eventData.position);
    public void OnPointerUp(PointerEventData eventData) {
      foreach (var start in downAt) {
        var d = eventData.position - start;
        if (d.magnitude < minDistance) continue;
        _swipe.push(Mathf.Abs(d.x) >= Mathf.Abs(d.y)
          ? (d.x < 0 ? SwipeDirection.Left : SwipeDirection.Right)
          : (d.y < 0 ? SwipeDirection.Down : SwipeDirection.Up));
      }
      downAt = Option<Vector2>.None;
    }
  }
}

namespace com.tinylabproductions.TLPLib.Components.ui {
  using com.tinylabproductions.TLPLib.Reactive;
  public interface ICarouselItem { GameObject gameObject { get; } }

  public class CarouselGameObject : ICarouselItem {
    public GameObject gameObject { get; }
    public CarouselGameObject(GameObject gameObject) { this.gameObject = gameObject; }
  }

  public class Carousel : Carousel<CarouselGameObject> {}

  // Lays its elements out in a row, the selected page in the middle, and slides to a newly selected page.
  public class Carousel<A> : MonoBehaviour, IMB_Update where A : ICarouselItem {
    public float SpaceBetweenSelectedAndAdjacentPages = 1, SpaceBetweenOtherPages = 1;
    [SerializeField] float moveSpeed = 10;
    readonly List<A> elements = new List<A>();
    readonly RxRef<int> _page = new RxRef<int>(0);
    readonly RxRef<Option<A>> _currentElement = new RxRef<Option<A>>(Option<A>.None);
    float position;

    public IRxVal<int> page => _page;
    public IRxVal<Option<A>> currentElement => _currentElement;
    public int elementsCount => elements.Count;

    public void editElements(Act<List<A>> edit, bool rebuildArrows = true, bool destroy = false) {
      edit(elements);
      foreach (var e in elements)
        if (e.gameObject.transform.parent != transform) e.gameObject.transform.SetParent(transform, false);
      setPage(_page.value);
      layout();
    }

    public void nextPage() => setPageAnimated(_page.value + 1);
    public void prevPage() => setPageAnimated(_page.value - 1);
    public void setPageAnimated(int page) => setPage(page);
    public void handleCarouselSwipe(SwipeDirection direction) {
      if (direction == SwipeDirection.Left) nextPage();
      else if (direction == SwipeDirection.Right) prevPage();
    }

    void setPage(int page) {
      _page.value = elements.Count == 0 ? 0 : Mathf.Clamp(page, 0, elements.Count - 1);
      _currentElement.value = elements.Count == 0 ? Option<A>.None : F.some(elements[_page.value]);
    }

    public void Update() {
      var step = moveSpeed * Time.deltaTime;
      position = Mathf.Abs(_page.value - position) <= step ? _page.value : position + Mathf.Sign(_page.value - position) * step;
      layout();
    }

    void layout() {
      for (var i = 0; i < elements.Count; i++) {
        if (!elements[i].gameObject) continue;
        var d = i - position;
        var abs = Mathf.Abs(d);
        var x = Mathf.Sign(d) * (Mathf.Min(abs, 1) * SpaceBetweenSelectedAndAdjacentPages + Mathf.Max(abs - 1, 0) * SpaceBetweenOtherPages);
        elements[i].gameObject.transform.localPosition = new Vector3(x, 0, 0);
      }
    }
  }
}
