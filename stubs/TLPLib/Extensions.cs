// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Extensions): extension methods on GameObjects, components, transforms, vectors, colours, arrays, collections and strings.
using System;
using System.Collections.Generic;
using System.Linq;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Extensions {
  using com.tinylabproductions.TLPLib.Reactive;
  public static class GameObjectExts {
    public static A EnsureComponent<A>(this GameObject go) where A : Component =>
      go.GetComponent<A>() is A a && a ? a : go.AddComponent<A>();
    public static Option<A> GetComponentOption<A>(this GameObject go) => F.opt(go.GetComponent<A>());
    // Clicks on the object (through its UIClickForwarder, added when missing).
    public static IObservable<Unit> uiClick(this GameObject go) => go.EnsureComponent<UIClickForwarder>().onClick;
  }

  public static class ComponentExts {
    public static IObservable<Unit> uiClick(this Component c) => c.gameObject.uiClick();
    public static A clone<A>(this A c, Transform parent = null) where A : Component =>
      UnityEngine.Object.Instantiate(c, parent, false);
  }

  public static class TransformExts {
    public static void resetLocalAll(this Transform t) {
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
    }
  }

  public static class VectorExts {
    public static Vector3 withY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
    public static Vector3 withZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);
    public static Vector2 withX(this Vector2 v, float x) => new Vector2(x, v.y);
    public static Vector2 withY(this Vector2 v, float y) => new Vector2(v.x, y);
    public static Vector2 multiply(this Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    public static Color withAlpha(this Color c, float a) => new Color(c.r, c.g, c.b, a);
  }

  public static class NumberExts {
    public static int toIntClamped(this uint u) => u > int.MaxValue ? int.MaxValue : (int) u;
    // Where the value lies between the range's ends, 0 at from and 1 at to, clamped.
    public static float remap01(this float value, FRange range) =>
      range.to == range.from ? 0 : Mathf.Clamp01((value - range.from) / (range.to - range.from));
  }

  public static class AnyExts {
    public static A tap<A>(this A a, Act<A> f) { f(a); return a; }
    public static A fluent<A>(this A a, Act<A> f) { f(a); return a; }
  }

  public static class N {
    public static IEnumerable<int> range(int count) => Enumerable.Range(0, count);
  }

  public static class ArrayExts {
    public static B[] map<A, B>(this A[] arr, Fn<A, B> f) {
      var r = new B[arr.Length];
      for (var i = 0; i < arr.Length; i++) r[i] = f(arr[i]);
      return r;
    }
    public static Option<A> random<A>(this A[] arr) =>
      arr.Length == 0 ? Option<A>.None : F.some(arr[UnityEngine.Random.Range(0, arr.Length)]);
    public static Option<A> random<A>(this A[] arr, ref Rng rng) =>
      arr.Length == 0 ? Option<A>.None : F.some(arr[rng.nextIntInRange(0, arr.Length, ref rng)]);
  }

  public static class IEnumerableExts {
    public static bool isEmpty<A>(this ICollection<A> c) => c.Count == 0;
    public static Option<A> headOption<A>(this IEnumerable<A> e) {
      foreach (var a in e) return F.some(a);
      return Option<A>.None;
    }
    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> f) {
      foreach (var a in e) foreach (var b in f(a)) yield return b;
    }
    public static Option<B> collectFirst<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> f) {
      foreach (var a in e) { var b = f(a); if (b.isSome) return b; }
      return Option<B>.None;
    }
    public static IEnumerable<A> flatten<A>(this IEnumerable<IEnumerable<A>> e) => e.SelectMany(a => a);
    // Up to count elements picked at random, each at most once.
    public static A[] takeRandomly<A>(this IEnumerable<A> e, int count, ref Rng rng) {
      var left = e.ToList();
      var result = new List<A>();
      while (result.Count < count && left.Count > 0) {
        var idx = rng.nextIntInRange(0, left.Count, ref rng);
        result.Add(left[idx]);
        left.RemoveAt(idx);
      }
      return result.ToArray();
    }
    public static string mkStringEnum<A>(this IEnumerable<A> e, string separator = ", ") => $"[{string.Join(separator, e)}]";
  }

  public static class DictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> d, K key) => d.TryGetValue(key, out var v) ? F.some(v) : Option<V>.None;
  }

  public static class EnumExts {
    // Whether every flag set in flag is set in flags.
    public static bool contains<A>(this A flags, A flag) where A : struct, Enum => flags.HasFlag(flag);
  }

  public static class StringExts {
    public static string joinOpt(this string s, Option<string> other, string separator) =>
      other.fold(s, o => s + separator + o);
  }
}
