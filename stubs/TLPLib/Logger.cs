// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Logger): a logger with levels that writes to the engine's recorded log.
using System.Collections.Generic;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Logger {
  public interface ILog {
    Log.Level level { get; }
    void debug(string msg, UnityEngine.Object context = null);
    void warn(string msg, UnityEngine.Object context = null);
    void error(string msg, UnityEngine.Object context = null);
  }

  public static class Log {
    public enum Level : byte { DEBUG, INFO, WARN, ERROR }
    public static readonly ILog d = new DefaultLog();

    public class DefaultLog : ILog {
      /// <summary>
      /// The level is fixed at INFO in this stub, so debug messages are always dropped; the
      /// library's logger lets its level be set.
      /// </summary>
      public Level level { get; } = Level.INFO;
      public readonly List<(Level level, string message)> messages = new List<(Level, string)>();
      void log(Level l, string msg, UnityEngine.Object context) {
        if (l < level) return;
        var line = $"[{l}] {msg}{(context ? $" (context: {context})" : "")}";
        messages.Add((l, line));
        if (l >= Level.ERROR) Debug.LogError(line);
        else if (l == Level.WARN) Debug.LogWarning(line);
        else Debug.Log(line);
      }
      public void debug(string msg, UnityEngine.Object context = null) => log(Level.DEBUG, msg, context);
      public void warn(string msg, UnityEngine.Object context = null) => log(Level.WARN, msg, context);
      public void error(string msg, UnityEngine.Object context = null) => log(Level.ERROR, msg, context);
    }
  }

  public static class ILogExts {
    public static bool isDebug(this ILog log) => log.level <= Log.Level.DEBUG;
    public static bool isWarn(this ILog log) => log.level <= Log.Level.WARN;
  }
}
