using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// Plays its sound once on each call, while sounds are on.
  /// </summary>
  public class SoundEffectPlayer : MonoBehaviour {
    [SerializeField, NotNull] SoundInfo sound;

    public void play() {
      if (AudioSettings.soundsEnabled.value) sound.playIfSet();
    }
  }
}
