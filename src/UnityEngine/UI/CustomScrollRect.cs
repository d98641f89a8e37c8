using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Reactive;

namespace UnityEngine.UI {
  /// <summary>
  /// A scroll rect that tells whether its content is wider than its view, so there is something to
  /// scroll horizontally.
  /// </summary>
  public class CustomScrollRect : ScrollRect, IMB_Update {
    readonly RxRef<bool> _contentFitsHorizontal = new RxRef<bool>(false);
    public IRxVal<bool> contentFitsHorizontal => _contentFitsHorizontal;

    protected override void OnEnable() => Update();
    public void Update() => _contentFitsHorizontal.value =
      content.rect.width > (viewport ? viewport : (RectTransform) transform).rect.width;
  }
}
