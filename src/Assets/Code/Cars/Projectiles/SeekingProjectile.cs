using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Cars.Projectiles {
  /// <summary>
  /// A shot that flies at its target at its speed while the target lives.
  /// </summary>
  public class SeekingProjectile : CarProjectile, IMB_FixedUpdate {
    [SerializeField] float speed = 15;
    [System.NonSerialized] public Transform target;

    public void FixedUpdate() {
      if (target) body.velocity = ((Vector2) (target.position - transform.position)).normalized * speed;
    }
  }
}
