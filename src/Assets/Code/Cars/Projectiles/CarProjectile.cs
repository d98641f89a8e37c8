using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Cars.Projectiles {
  /// <summary>
  /// A shot: an enemy it hits is destroyed with it; it is gone after its lifetime anyway.
  /// </summary>
  public class CarProjectile : MonoBehaviour, IMB_Start, IMB_OnTriggerEnter2D {
    [SerializeField, NotNull] Rigidbody2D _body;
    [SerializeField] float lifetime = 2;

    public Rigidbody2D body => _body;

    public void Start() => Destroy(gameObject, lifetime);

    public void OnTriggerEnter2D(Collider2D other) {
      if (!other.CompareTag(Tags.Enemy)) return;
      Destroy(other.gameObject);
      Destroy(gameObject);
    }
  }
}
