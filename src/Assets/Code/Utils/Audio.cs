/*
 * Serializable pairing of an audio clip with its playback volume.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [System.Serializable]
  public struct Audio {
    public AudioClip clip;
    public float volume;
  }
}
