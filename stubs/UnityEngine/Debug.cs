// Stand-in for the Unity engine (UnityEngine): Debug (recorded log), Gizmos (recorded lines), PlayerPrefs (in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public static class Debug {
    public static readonly List<string> logs = new List<string>();
    static void log(string message) { logs.Add(message); Console.WriteLine(message); }
    public static void Log(object message) => log($"{message}");
    /// <summary>
    /// Unity logs warnings and errors by log type and leaves the message as given; here the level
    /// becomes a text prefix.
    /// </summary>
    public static void LogWarning(object message) => log($"Warning: {message}");
    public static void LogError(object message) => log($"Error: {message}");
    public static void LogException(Exception exception) => log($"Exception: {exception}");
  }

  public static class Gizmos {
    public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3, Vector3)>();
    public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to));
  }

  public static class PlayerPrefs {
    static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
    static T get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) => get(key, defaultValue);
    public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static void DeleteAll() => prefs.Clear();
    /// <summary>
    /// Does nothing, and prefs live only in memory, while Unity's Save writes them to disk.
    /// </summary>
    public static void Save() {}
  }
}
