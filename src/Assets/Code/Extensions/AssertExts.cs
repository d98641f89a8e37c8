using System;

namespace Assets.Code.Extensions {
  public static class AssertExts {
    /// <summary>
    /// Returns the value, throwing when it is null.
    /// </summary>
    public static A assertNotNull<A>(this A a) where A : class =>
      a ?? throw new ArgumentNullException(nameof(a), $"{typeof(A).Name} is null");
  }
}
