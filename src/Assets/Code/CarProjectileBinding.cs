using Assets.Code.Cars.Projectiles;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A gun on the car: fires its projectile from the shot position along the position's right, pushing
  /// the car back, at most once per cooldown.
  /// </summary>
  public class CarProjectileBinding : MonoBehaviour {
    public CarProjectile projectilePrefab;
    public Transform shotPosition;
    public ParticleSystem particles;
    public float fireForce = 20, pushBackForce = 1, fireCooldown = 0.5f;
    public bool inheritCarVelocity = true;
  }
}
