using System.Linq;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Firefighters {
  /// <summary>
  /// The car's water cannon: a fire within reach of the car is its active target; a cannon that can spray
  /// sprays water while enabled and puts out the fires within reach after spraying them long enough.
  /// </summary>
  public class FirefighterCannon : MonoBehaviour, IMB_Update {
    [SerializeField] ParticleSystem water;
    [SerializeField] float reach = 8, extinguishTime = 1;

    Rigidbody2D body;
    bool canSpray;
    float sprayedFor;
    public bool spraying { get; private set; }

    GameObject[] firesInReach => GameObject.FindGameObjectsWithTag(Tags.fire)
      .Where(f => Vector2.Distance(f.transform.position, body.position) <= reach).ToArray();
    public bool activeTarget => body && firesInReach.Length > 0;

    public void init(Rigidbody2D body, bool canSpray) {
      this.body = body;
      this.canSpray = canSpray;
    }

    public void enableCannon(bool enable) {
      spraying = enable && canSpray;
      sprayedFor = 0;
      if (spraying) water.Play();
      else if (water) water.Stop();
    }

    public void Update() {
      if (!spraying || (sprayedFor += Time.deltaTime) < extinguishTime) return;
      foreach (var fire in firesInReach) fire.SetActive(false);
    }
  }
}
