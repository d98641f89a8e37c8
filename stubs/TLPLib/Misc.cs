// Stand-in for the studio's library (com.tinylabproductions.TLPLib: unity_serialization, validations, Utilities, Compare, Collection, Filesystem, ResourceReference): serializable options and dictionaries, attributes, small helpers.
using System;
using System.Collections.Generic;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.unity_serialization {
  // An optional value set in the scene; an unset, null or destroyed object is none.
  [Serializable]
  public class UnityOption<A> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;
    public Option<A> value => _isSome ? F.opt(_value) : Option<A>.None;
    public static implicit operator Option<A>(UnityOption<A> o) => o.value;
    // For whoever builds the scene: sets the value.
    public UnityOption<A> set(Option<A> value) {
      _isSome = value.isSome;
      _value = value.__unsafeGetValue;
      return this;
    }
  }

  [Serializable] public class UnityOptionTransform : UnityOption<Transform> {}

  [Serializable] public class UDictionary<K, V> : Dictionary<K, V> {}
}

namespace com.tinylabproductions.TLPLib.validations {
  [AttributeUsage(AttributeTargets.Field)]
  public class NonEmptyAttribute : Attribute {}
}

namespace com.tinylabproductions.TLPLib.Utilities {
  public readonly struct ErrorMsg {
    public readonly string s;
    public ErrorMsg(string s, UnityEngine.Object context) { this.s = s; }
  }

  // An object that reports its own setup errors.
  public interface OnObjectValidate {
    IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent);
  }
}

namespace com.tinylabproductions.TLPLib.Compare {
  public enum Operator : byte { Equal, GreaterThan, LessThan }

  public static class OperatorUtils {
    public static bool compare<A>(Operator op, A a, A b) where A : IComparable<A> {
      var c = a.CompareTo(b);
      switch (op) {
        case Operator.Equal: return c == 0;
        case Operator.GreaterThan: return c > 0;
        case Operator.LessThan: return c < 0;
        default: throw new ArgumentOutOfRangeException(nameof(op), op, null);
      }
    }
  }
}

namespace com.tinylabproductions.TLPLib.Collection {
  public static class Enumerable2 {
    public static A[] fromImperative<A>(int count, Fn<int, A> f) {
      var r = new A[count];
      for (var i = 0; i < count; i++) r[i] = f(i);
      return r;
    }
  }
}

namespace com.tinylabproductions.TLPLib.Filesystem {
  public readonly struct PathStr {
    public readonly string path;
    PathStr(string path) { this.path = path; }
    public static PathStr a(string path) => new PathStr(path);
  }
}

namespace com.tinylabproductions.TLPLib.ResourceReference {
  public class ResourceReference<A> : ScriptableObject where A : UnityEngine.Object {}
}
