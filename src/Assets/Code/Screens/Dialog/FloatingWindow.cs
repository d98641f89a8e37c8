using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A window shown over the screens, sized by its caller.
  /// </summary>
  public class FloatingWindow : MonoBehaviour {
    public static readonly Vector2 DEFAULT_SIZE = new Vector2(600f, 300f);

    [SerializeField] protected RectTransform window;
  }
}
