using System.Linq;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Cars.Projectiles {
  /// <summary>
  /// A launcher of seeking shots at the nearest enemy in the camera's view, at most once per cooldown.
  /// </summary>
  public class CarSeekingProjectileBinding : MonoBehaviour {
    public SeekingProjectile projectilePrefab;
    public Transform shotPosition;
    public float fireCooldown = 1;
    float nextShotAt;

    public void fireAtNearestEnemy(Camera camera) {
      if (Time.time < nextShotAt) return;
      var viewport = new Rect(0, 0, camera.pixelWidth, camera.pixelHeight);
      var target = GameObject.FindGameObjectsWithTag(Tags.Enemy)
        .Where(e => viewport.Contains(camera.WorldToScreenPoint(e.transform.position)))
        .OrderBy(e => Vector3.Distance(e.transform.position, shotPosition.position)).FirstOrDefault();
      if (!target) return;
      nextShotAt = Time.time + fireCooldown;
      Instantiate(projectilePrefab, shotPosition.position, Quaternion.identity).target = target.transform;
    }
  }
}
