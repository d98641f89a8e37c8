/*
 * Records the time of the latest ongoing physics contact whose normal points mostly upward.
 */
using UnityEngine;
using com.tinylabproductions.TLPLib.Components.Interfaces;

namespace Code.Blocks {
  public class CarJumpColliderReference : MonoBehaviour, IMB_OnCollisionStay2D {
    public float lastCollisionTime { get; private set; }

    public void OnCollisionStay2D(Collision2D collision) {
      foreach (var contact in collision.contacts) {
        // Contact normals are unit length, so y > 0.5 means within 60 degrees of straight up. The
        // first such contact is enough.
        if (contact.normal.y > 0.5) {
          lastCollisionTime = Time.time;
          break;
        }
      }
    }
  }
}
