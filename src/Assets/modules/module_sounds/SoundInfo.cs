using UnityEngine;
using UnityEngine.Audio;

namespace Assets.modules.module_sounds {
  /// <summary>
  /// A sound asset: its clip and volume, played as a one-shot on the shared sound source.
  /// </summary>
  public class SoundInfo : ScriptableObject {
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1;

    static AudioSource _source;
    public static AudioSource source => _source ? _source : _source = new GameObject("sounds").AddComponent<AudioSource>();

    public void play(float volumeMultiplier = 1) => source.PlayOneShot(clip, volume * volumeMultiplier);

    public void play(AudioMixerGroup group) {
      source.outputAudioMixerGroup = group;
      play();
    }
  }
}
