// Stand-in for DOTween's animation component (DG.Tweening.DOTweenAnimation): a tween set up in the inspector.
using UnityEngine;

namespace DG.Tweening {
  public enum DOTweenAnimationType { LocalMove, LocalRotate, Scale }

  public class DOTweenAnimation : MonoBehaviour {
    public DOTweenAnimationType animationType;
    public Vector3 endValueV3;
    public float duration = 1;
    public Ease easeType = Ease.OutQuad;
    Tweener tween;

    // fromHere: start from the current value, else from where the last run started.
    public void DORestart(bool fromHere = false) {
      var t = transform;
      tween?.kill();
      if (tween != null && !fromHere) tween.apply(0);
      tween = animationType switch {
        DOTweenAnimationType.LocalMove => new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration),
        DOTweenAnimationType.LocalRotate => new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValueV3, duration),
        _ => new Tweener(t, () => t.localScale, v => t.localScale = v, endValueV3, duration)
      };
      tween.ease = easeType;
    }
  }
}
