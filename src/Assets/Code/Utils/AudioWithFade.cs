/*
 * Serializable clip settings with volume and fade-in and fade-out durations. It also has a flag to
 * start at a random point and loop.
 */
using System;
using UnityEngine;

namespace Assets.Code.Utils {
  [Serializable]
  public struct AudioWithFade {
    public AudioClip clip;
    public float volume;
    public float fadeInDuration;
    public float fadeOutDuration;
    public bool startAtRandomAndLoop;
  }
}
