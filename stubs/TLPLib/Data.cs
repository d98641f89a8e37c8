// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Data): Point2D, FRange, Rng, Duration, refs, PrefVal over PlayerPrefs, serializers, instance trackers.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Data {
  public interface Val<out A> { A value { get; } }
  public interface Ref<A> : Val<A> { new A value { get; set; } }

  public readonly struct Point2D : IEquatable<Point2D> {
    public readonly int x, y;
    public Point2D(int x, int y) { this.x = x; this.y = y; }
    public static Point2D operator +(Point2D a, Point2D b) => new Point2D(a.x + b.x, a.y + b.y);
    public static bool operator ==(Point2D a, Point2D b) => a.Equals(b);
    public static bool operator !=(Point2D a, Point2D b) => !a.Equals(b);
    public bool Equals(Point2D o) => x == o.x && y == o.y;
    public override bool Equals(object obj) => obj is Point2D o && Equals(o);
    public override int GetHashCode() => x * 397 ^ y;
    public override string ToString() => $"({x}, {y})";
    // The cells of the square of the given radius around this one, without this one.
    public IEnumerable<Point2D> around(uint radius) {
      var r = (int) radius;
      for (var dy = -r; dy <= r; dy++)
      for (var dx = -r; dx <= r; dx++)
        if (dx != 0 || dy != 0) yield return new Point2D(x + dx, y + dy);
    }
  }

  [Serializable]
  public struct FRange {
    [SerializeField] float _from, _to;
    public FRange(float from, float to) { _from = from; _to = to; }
    public float from => _from;
    public float to => _to;
    public float random => UnityEngine.Random.Range(_from, _to);
  }

  // A pure random generator: each call gives a value and the next generator through its ref.
  public readonly struct Rng {
    public readonly struct Seed {
      public readonly ulong value;
      public Seed(ulong value) { this.value = value; }
    }
    readonly ulong state;
    public Rng(Seed seed) { state = seed.value; }
    public static Rng now => new Rng(new Seed((ulong) DateTime.Now.Ticks));
    ulong next(out Rng rng) {
      var s = state + 0x9E3779B97F4A7C15UL;
      var z = (s ^ (s >> 30)) * 0xBF58476D1CE4E5B9UL;
      z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
      rng = new Rng(new Seed(s));
      return z ^ (z >> 31);
    }
    public int nextInt(ref Rng rng) { var v = next(out var n); rng = n; return (int) (v >> 33); }
    public bool nextBool(ref Rng rng) { var v = next(out var n); rng = n; return (v & 1) == 1; }
    public float nextFloat(ref Rng rng) { var v = next(out var n); rng = n; return (v >> 40) / (float) (1 << 24); }
    public int nextIntInRange(int from, int toExclusive, ref Rng rng) =>
      toExclusive <= from ? from : from + nextInt(ref rng) % (toExclusive - from);
    public float nextFloatInRange(FRange range, ref Rng rng) => range.from + (range.to - range.from) * nextFloat(ref rng);
  }

  public readonly struct Duration {
    public readonly float seconds;
    public Duration(float seconds) { this.seconds = seconds; }
  }

  public static class DurationExts {
    public static Duration seconds(this int s) => new Duration(s);
    public static Duration seconds(this float s) => new Duration(s);
  }

  public readonly struct Percentage {
    public readonly float value;
    public Percentage(float value) { this.value = value; }
  }

  public readonly struct Url : IEquatable<Url> {
    public readonly string url;
    public static explicit operator string(Url u) => u.url;
    public bool Equals(Url o) => url == o.url;
    public override int GetHashCode() => url?.GetHashCode() ?? 0;
  }

  public readonly struct ScreenPosition {
    public readonly float x, y;
    public ScreenPosition(float x, float y) { this.x = x; this.y = y; }
  }

  public class RuntimeSceneRef {
    public readonly string scenePath;
    public RuntimeSceneRef(string scenePath) { this.scenePath = scenePath; }
    public string sceneName => System.IO.Path.GetFileNameWithoutExtension(scenePath);
    public override string ToString() => $"Scene({scenePath})";
  }

  [Serializable]
  public class TagPrefab<A> where A : UnityEngine.Object {
    [SerializeField] A _prefab;
    public A prefab => _prefab;
  }

  // Instances that are enabled now, and listeners told when one is enabled or disabled.
  public class ActiveInstanceTracker<A> {
    readonly List<A> _active = new List<A>();
    readonly List<(Act<A> onEnable, Act<A> onDisable)> listeners = new List<(Act<A>, Act<A>)>();
    public void onEnable(A a) {
      _active.Add(a);
      foreach (var l in listeners.ToArray()) l.onEnable(a);
    }
    public void onDisable(A a) {
      if (!_active.Remove(a)) return;
      foreach (var l in listeners.ToArray()) l.onDisable(a);
    }
    public void track(IDisposableTracker tracker, Act<A> onEnable, Act<A> onDisable) {
      var listener = (onEnable, onDisable);
      listeners.Add(listener);
      tracker.track(new Subscription(() => listeners.Remove(listener)));
      foreach (var a in _active.ToArray()) onEnable(a);
    }
  }

  public interface ISerializedRW<A> {
    string serialize(A a);
    Option<A> deserialize(string s);
  }

  public static class SerializedRW {
    class Lambda<A> : ISerializedRW<A> {
      readonly Fn<A, string> ser;
      readonly Fn<string, Option<A>> de;
      public Lambda(Fn<A, string> ser, Fn<string, Option<A>> de) { this.ser = ser; this.de = de; }
      public string serialize(A a) => ser(a);
      public Option<A> deserialize(string s) => de(s);
    }
    static ISerializedRW<A> lambda<A>(Fn<A, string> ser, Fn<string, Option<A>> de) => new Lambda<A>(ser, de);
    static readonly CultureInfo c = CultureInfo.InvariantCulture;
    public static readonly ISerializedRW<byte> byte_ =
      lambda<byte>(b => b.ToString(c), s => byte.TryParse(s, NumberStyles.Integer, c, out var b) ? F.some(b) : F.none<byte>());
    public static readonly ISerializedRW<uint> uinteger =
      lambda<uint>(u => u.ToString(c), s => uint.TryParse(s, NumberStyles.Integer, c, out var u) ? F.some(u) : F.none<uint>());
    public static readonly ISerializedRW<bool> boolean =
      lambda<bool>(b => b ? "1" : "0", s => s == "1" ? F.some(true) : s == "0" ? F.some(false) : F.none<bool>());
    public static readonly ISerializedRW<DateTime> dateTime = lambda<DateTime>(
      d => d.Ticks.ToString(c), s => long.TryParse(s, NumberStyles.Integer, c, out var t) ? F.some(new DateTime(t)) : F.none<DateTime>());
    // A mapping that fails (throws) on a stored value gives none.
    public static ISerializedRW<B> mapTry<A, B>(ISerializedRW<A> rw, Fn<A, B> mapper, Fn<B, A> comapper) => lambda<B>(
      b => rw.serialize(comapper(b)),
      s => rw.deserialize(s).flatMap(a => { try { return F.some(mapper(a)); } catch (Exception) { return F.none<B>(); } }));
    const char separator = '\u001e';
    public static ISerializedRW<ImmutableHashSet<A>> hashSet<A>(ISerializedRW<A> rw) => lambda<ImmutableHashSet<A>>(
      set => string.Join(separator.ToString(), set.Select(rw.serialize)),
      s => {
        var items = s.Length == 0 ? new string[0] : s.Split(separator);
        var parsed = items.Select(rw.deserialize).ToArray();
        return parsed.All(o => o.isSome) ? F.some(parsed.Select(o => o.get).ToImmutableHashSet()) : F.none<ImmutableHashSet<A>>();
      });
  }

  // A reactive value kept in PlayerPrefs under its key: every read and write goes to the prefs.
  public class PrefVal<A> : RxRef<A> {
    readonly string key;
    readonly A defaultValue;
    readonly ISerializedRW<A> rw;
    public PrefVal(string key, A defaultValue, ISerializedRW<A> rw) : base(defaultValue) {
      this.key = key;
      this.defaultValue = defaultValue;
      this.rw = rw;
    }
    protected override A read() =>
      PlayerPrefs.HasKey(key) ? rw.deserialize(PlayerPrefs.GetString(key)).getOrElse(defaultValue) : defaultValue;
    protected override void write(A a) => PlayerPrefs.SetString(key, rw.serialize(a));
  }

  public class PrefValStorage {
    PrefVal<A> custom<A>(string key, A defaultValue, ISerializedRW<A> rw) => new PrefVal<A>(key, defaultValue, rw);
    public PrefVal<uint> uinteger(string key, uint defaultValue) => custom(key, defaultValue, SerializedRW.uinteger);
    public PrefVal<bool> boolean(string key, bool defaultValue) => custom(key, defaultValue, SerializedRW.boolean);
    public PrefVal<DateTime> dateTime(string key, DateTime defaultValue) => custom(key, defaultValue, SerializedRW.dateTime);
    public PrefVal<ImmutableHashSet<A>> hashSet<A>(string key, ISerializedRW<A> rw) =>
      custom(key, ImmutableHashSet<A>.Empty, SerializedRW.hashSet(rw));
  }

  public static class PrefVal {
    public static readonly PrefValStorage player = new PrefValStorage();
  }
}
