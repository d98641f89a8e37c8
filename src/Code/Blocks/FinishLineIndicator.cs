/*
 * Rotates parent about Z each frame so its X axis points away from target; a target directly to
 * the right gives diff (-d, 0), so 180 degrees.
 */
using UnityEngine;

namespace Code.Blocks{
  public class FinishLineIndicator : MonoBehaviour, com.tinylabproductions.TLPLib.Components.Interfaces.IMB_Update {
    [SerializeField]
    Transform parent;

    [SerializeField]
    Transform target;

    public void Update() => lookAt(target.position);

    private void lookAt(Vector3 pos) {
      Vector3 diff = parent.position - pos;
      var atan = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
      parent.rotation = Quaternion.Euler(0, 0, atan);
    }

  }
}
