// Stand-in for the Unity engine (UnityEngine): particle systems that record what they were told.
using System;

namespace UnityEngine {
  public sealed class ParticleSystem : Component {
    // Stand-in only: how many times Play was called on it.
    [field: NonSerialized] public int plays { get; private set; }

    [field: NonSerialized] public bool isPlaying { get; private set; }

    // the project always plays and stops the children too
    public void Play(bool withChildren = true) { foreach (var p in GetComponentsInChildren<ParticleSystem>()) { p.plays++; p.isPlaying = true; } }
    public void Stop(bool withChildren = true) { foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false; }
  }
}
