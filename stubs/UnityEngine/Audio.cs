// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources that record what they were told, clips, mixer groups.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {
  public sealed class AudioClip : Object {
    public float length { get; set; }
  }

  public static class AudioSettings {
    public static double dspTime => Time.time;
  }

  // Plays from Play (or the scheduled time) for the clip's length over pitch, or on and on when looping or the length is unknown.
  public sealed class AudioSource : Behaviour {
    public AudioClip clip { get; set; }
    float _volume = 1;
    public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
    public float pitch { get; set; } = 1;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public AudioMixerGroup outputAudioMixerGroup { get; set; }
    // Stand-in only: what PlayOneShot was given, and how many times playback was started.
    [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();
    [field: NonSerialized] public int plays { get; private set; }
    [NonSerialized] bool playing, paused;
    [NonSerialized] float startedAt, pausedAt;

    float played => Mathf.Max(0, (paused ? pausedAt : Time.time) - startedAt);
    float duration => clip && clip.length > 0 && !loop && pitch != 0 ? clip.length / Mathf.Abs(pitch) : float.PositiveInfinity;
    public bool isPlaying => playing && !paused && played < duration;
    public float time {
      get => playing ? (clip && clip.length > 0 ? played % clip.length : played) : 0;
      set => startedAt = (paused ? pausedAt : Time.time) - value;
    }

    public void Play() => PlayScheduled(Time.time);
    public void PlayScheduled(double dspTime) {
      playing = true;
      paused = false;
      startedAt = (float) dspTime;
      plays++;
    }
    public void Stop() => playing = paused = false;
    public void Pause() {
      if (!isPlaying) return;
      paused = true;
      pausedAt = Time.time;
    }
    public void UnPause() {
      if (!paused) return;
      paused = false;
      startedAt += Time.time - pausedAt;
    }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) => oneShots.Add(clip);
  }
}

namespace UnityEngine.Audio {
  public sealed class AudioMixerGroup : Object {}
}
