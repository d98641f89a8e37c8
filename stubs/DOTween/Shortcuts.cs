// Stand-in for DOTween (DG.Tweening): transform shortcuts and tween settings.
using UnityEngine;

namespace DG.Tweening {
  public static class ShortcutExtensions {
    public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
      new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
    public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
      new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);
  }

  public static class TweenSettingsExtensions {
    // Jumps to the given value now and tweens back to where the target was.
    public static Tweener From(this Tweener t) {
      (t.start, t.end) = (t.end, t.start);
      t.apply(0);
      return t;
    }
    public static Tweener OnComplete(this Tweener t, TweenCallback action) { t.onComplete = action; return t; }
    public static Tweener Pause(this Tweener t) { t.paused = true; return t; }
    public static Tweener Play(this Tweener t) { t.paused = false; return t; }
  }
}
