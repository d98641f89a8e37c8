// Stand-in for DOTween's animation component (DG.Tweening.DOTweenAnimation): a local rotation tween set up in the inspector.
using UnityEngine;

namespace DG.Tweening {
  public enum DOTweenAnimationType { LocalRotate }

  public class DOTweenAnimation : MonoBehaviour {
    public DOTweenAnimationType animationType;
    public Vector3 endValueV3;
    public float duration = 1;
    Tweener tween;

    // the project restarts it only from the current value (fromHere)
    public void DORestart(bool fromHere) {
      var t = transform;
      if (tween != null) tween.killed = true;
      tween = new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValueV3, duration);
    }
  }
}
