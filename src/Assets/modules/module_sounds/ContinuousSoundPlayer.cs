using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Loops its source's clip from play until stop; silent while sounds are off.
  /// </summary>
  public class ContinuousSoundPlayer : MonoBehaviour {
    [SerializeField, NotNull] AudioSource source;

    public void play() {
      source.loop = true;
      source.mute = !AudioSettings.soundsEnabled.value;
      source.Play();
    }

    public void stop() => source.Stop();
  }
}
