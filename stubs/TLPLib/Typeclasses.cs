// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Data.typeclasses): Numeric, Comparable and Str typeclasses.
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Functional;

namespace com.tinylabproductions.TLPLib.Data.typeclasses {
  public interface Numeric<A> {
    A add(A a, A b);
    A subtract(A a, A b);
    A fromInt(int i);
  }

  public static class Numeric {
    class UInt : Numeric<uint> {
      public uint add(uint a, uint b) => unchecked(a + b);
      public uint subtract(uint a, uint b) => unchecked(a - b);
      public uint fromInt(int i) => unchecked((uint) i);
    }
    public static readonly Numeric<uint> uInteger = new UInt();
  }

  public interface Comparable<in A> { int compare(A a, A b); }

  public static class Comparable {
    class Float : Comparable<float> { public int compare(float a, float b) => a.CompareTo(b); }
    public static readonly Comparable<float> float_ = new Float();
  }

  public static class ComparableExts {
    // The first element with the smallest key.
    public static Option<A> minBy<A, B>(this IEnumerable<A> e, Comparable<B> cmp, Fn<A, B> key) {
      var best = Option<A>.None;
      var bestKey = default(B);
      foreach (var a in e) {
        var k = key(a);
        if (best.isNone || cmp.compare(k, bestKey) < 0) { best = F.some(a); bestKey = k; }
      }
      return best;
    }
  }

  public interface Str<in A> { string str(A a); }

  public static class Str {
    public class LambdaStr<A> : Str<A> {
      readonly Fn<A, string> f;
      public LambdaStr(Fn<A, string> f) { this.f = f; }
      public string str(A a) => f(a);
    }
  }
}
