// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Functional): Option, Either, Tpl, These, Unit, LazyVal, F and the Fn/Act delegates.
using System.Collections;
using System.Collections.Generic;

namespace System {
  public delegate R Fn<out R>();
  public delegate R Fn<in A, out R>(A a);
  public delegate R Fn<in A, in B, out R>(A a, B b);
  public delegate void Act<in A>(A a);
}

namespace com.tinylabproductions.TLPLib.Functional {
  using System;

  public readonly struct Unit {}

  public readonly struct Option<A> : IEquatable<Option<A>>, IEnumerable<A> {
    public static readonly Option<A> None = default;
    readonly A value;
    public readonly bool isSome;
    public Option(A value) { this.value = value; isSome = true; }

    public bool isNone => !isSome;
    public A get => isSome ? value : throw new InvalidOperationException("#get on None");
    public A __unsafeGetValue => value;
    public Option<A> none => None;
    public A getOrElse(A orElse) => isSome ? value : orElse;
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();
    public bool valueOut(out A a) { a = value; return isSome; }
    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> p) => isSome && p(value) ? this : None;
    public B fold<B>(B ifNone, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifNone;
    public B fold<B>(Fn<B> ifNone, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifNone();
    public void voidFold(Action ifNone, Act<A> ifSome) { if (isSome) ifSome(value); else ifNone(); }
    public Option<A> tap(Act<A> f) { if (isSome) f(value); return this; }
    public IEnumerable<A> asEnum() => isSome ? new[] { value } : Array.Empty<A>();
    public IEnumerator<A> GetEnumerator() => asEnum().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public bool Equals(Option<A> o) => isSome == o.isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, o.value));
    public override bool Equals(object obj) => obj is Option<A> o && Equals(o);
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) + 1 : 0;
    public static bool operator ==(Option<A> a, Option<A> b) => a.Equals(b);
    public static bool operator !=(Option<A> a, Option<A> b) => !a.Equals(b);
    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public readonly struct Either<A, B> : IEquatable<Either<A, B>> {
    readonly A left;
    readonly B right;
    public readonly bool isRight;
    Either(A left, B right, bool isRight) { this.left = left; this.right = right; this.isRight = isRight; }
    public static Either<A, B> Left(A a) => new Either<A, B>(a, default, false);
    public static Either<A, B> Right(B b) => new Either<A, B>(default, b, true);
    public Option<A> leftValue => isRight ? Option<A>.None : new Option<A>(left);
    public Option<B> rightValue => isRight ? new Option<B>(right) : Option<B>.None;
    public C fold<C>(Fn<A, C> onLeft, Fn<B, C> onRight) => isRight ? onRight(right) : onLeft(left);
    public void voidFold(Act<A> onLeft, Act<B> onRight) { if (isRight) onRight(right); else onLeft(left); }
    public bool Equals(Either<A, B> o) => isRight == o.isRight && (isRight
      ? EqualityComparer<B>.Default.Equals(right, o.right) : EqualityComparer<A>.Default.Equals(left, o.left));
    public override string ToString() => isRight ? $"Right({right})" : $"Left({left})";
  }

  public record struct Tpl<A, B>(A _1, B _2);
  public record struct Tpl<A, B, C, D>(A _1, B _2, C _3, D _4);

  // One value, the other or both.
  public sealed class These<A, B> {
    public readonly Option<A> thisValue;
    public readonly Option<B> thatValue;
    public These(Option<A> thisValue, Option<B> thatValue) { this.thisValue = thisValue; this.thatValue = thatValue; }
  }

  public sealed class LazyVal<A> {
    Fn<A> init;
    A value;
    public LazyVal(Fn<A> init) { this.init = init; }
    public A strict {
      get {
        if (init != null) { var f = init; value = f(); init = null; }
        return value;
      }
    }
  }

  public static class LazyValExts {
    public static LazyVal<B> lazyMap<A, B>(this LazyVal<A> lazy, Fn<A, B> f) => new LazyVal<B>(() => f(lazy.strict));
  }

  public static class F {
    public static readonly Unit unit = default;
    public static readonly IDisposable emptyDisposable = new EmptyDisposable();
    public static readonly Fn<bool, bool, bool> and2 = (a, b) => a && b;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> opt<A>(A a) =>
      a == null || a is UnityEngine.Object o && !o ? Option<A>.None : new Option<A>(a);
    public static LazyVal<A> lazy<A>(Fn<A> f) => new LazyVal<A>(f);
    public static A[] emptyArray<A>() => Array.Empty<A>();
    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C, D> t<A, B, C, D>(A a, B b, C c, D d) => new Tpl<A, B, C, D>(a, b, c, d);
    public static These<A, B> thiz<A, B>(A a) => new These<A, B>(some(a), Option<B>.None);
    public static These<A, B> both<A, B>(A a, B b) => new These<A, B>(some(a), some(b));
    sealed class EmptyDisposable : IDisposable { public void Dispose() {} }
  }

  public static class OptionExts {
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    public static Option<A> opt<A>(this bool condition, A a) => condition ? new Option<A>(a) : Option<A>.None;
  }
}
