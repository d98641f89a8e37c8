// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources that record what they were told, clips, mixer groups.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
  public sealed class AudioClip : Object {}

  public static class AudioSettings {
    public static double dspTime => Time.time;
  }

  // Plays from Play (or PlayScheduled) until Stop.
  public sealed class AudioSource : Behaviour {
    public AudioClip clip { get; set; }
    float _volume = 1;
    public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public AudioMixerGroup outputAudioMixerGroup { get; set; }
    // Stand-in only: what PlayOneShot was given.
    [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();
    [field: NonSerialized] public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void PlayScheduled(double dspTime) => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) => oneShots.Add(clip);
  }
}

namespace UnityEngine.Audio {
  public sealed class AudioMixerGroup : Object {}
}
