// Stand-in for the Unity engine (UnityEngine): particle systems that record what they were told.
using System;

namespace UnityEngine {
  public sealed class ParticleSystem : Component {
    [field: NonSerialized] public bool isPlaying { get; private set; }
    [field: NonSerialized] public bool isPaused { get; private set; }
    public bool isStopped => !isPlaying && !isPaused;
    [field: NonSerialized] public int particleCount { get; private set; }
    // Stand-in only: how many times Play was called on it.
    [field: NonSerialized] public int plays { get; private set; }

    void each(bool withChildren, Action<ParticleSystem> act) {
      if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) act(p);
      else act(this);
    }
    public void Play(bool withChildren = true) => each(withChildren, p => { p.isPlaying = true; p.isPaused = false; p.plays++; });
    public void Stop(bool withChildren = true) => each(withChildren, p => p.isPlaying = p.isPaused = false);
    public void Pause(bool withChildren = true) => each(withChildren, p => { p.isPaused = p.isPlaying || p.isPaused; p.isPlaying = false; });
    public void Clear(bool withChildren = true) => each(withChildren, p => p.particleCount = 0);
    public void Emit(int count) => particleCount += count;
  }
}
