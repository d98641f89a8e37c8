// Stand-in for the Unity engine (UnityEngine): Time and the coroutine yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public static class Time {
    internal const float step = 0.02f;
    internal static double now;
    public static float timeScale { get; set; } = 1;
    public static float time => (float) now;
    public static float deltaTime => step * timeScale;
    public static float fixedDeltaTime => step * timeScale;
    public static int frameCount { get; internal set; }
    // the frame count runs on across resets, as it does for the whole life of a game
    internal static void reset() { now = 0; timeScale = 1; }
    internal static void advance() { now += deltaTime; frameCount++; }
  }

  public class YieldInstruction {}

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class Coroutine : YieldInstruction {
    internal readonly MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object waitingFor;
    internal double resumeAt;
    internal int ranInFrame;
    internal bool done;
    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

    internal bool ready => waitingFor switch {
      WaitForSeconds _ => Time.now >= resumeAt - 1e-6,
      Coroutine c => c.done,
      _ => true
    };

    // runs until the next yield; a yielded IEnumerator runs nested
    internal void advance() {
      ranInFrame = Time.frameCount;
      while (!done && stack.Count > 0) {
        var top = stack.Peek();
        if (!top.MoveNext()) { stack.Pop(); continue; }
        if (done) return;
        waitingFor = top.Current;
        if (waitingFor is IEnumerator nested) { stack.Push(nested); continue; }
        if (waitingFor is WaitForSeconds w) resumeAt = Time.now + w.seconds;
        return;
      }
      done = true;
    }
  }
}
