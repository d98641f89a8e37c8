// Stand-in for the Unity engine (UnityEngine): colours and gradients.
using System;
using System.Linq;

namespace UnityEngine {
  [Serializable]
  public struct Color : IEquatable<Color> {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white => new Color(1, 1, 1);
    public static Color black => new Color(0, 0, 0);
    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f);

    public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
    public static Color operator *(Color x, float k) => new Color(x.r * k, x.g * k, x.b * k, x.a * k);
    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    /// <summary>
    /// Exact comparison of each channel; no == operator is defined here, while Unity's Color ==
    /// treats nearly equal colours as equal.
    /// </summary>
    public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
    public override bool Equals(object o) => o is Color c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";

    public static Color LerpUnclamped(Color x, Color y, float t) => x + (y - x) * t;
  }

  [Serializable]
  public struct GradientColorKey {
    public Color color;
    public float time;
    public GradientColorKey(Color col, float time) { color = col; this.time = time; }
  }

  [Serializable]
  public struct GradientAlphaKey {
    public float alpha;
    public float time;
    public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
  }

  // Colour and alpha each blend linearly between the keys around the time, holding the end keys outside them.
  [Serializable]
  public class Gradient {
    GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
    GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

    /// <summary>
    /// Keeps the given arrays themselves, so later edits to them change what Evaluate returns;
    /// Unity copies the keys in.
    /// </summary>
    public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
      this.colorKeys = colorKeys;
      this.alphaKeys = alphaKeys;
    }

    static (int, int, float) span(float t, float[] times) {
      if (t <= times[0]) return (0, 0, 0);
      for (var i = 1; i < times.Length; i++)
        if (t <= times[i]) return (i - 1, i, (t - times[i - 1]) / (times[i] - times[i - 1]));
      return (times.Length - 1, times.Length - 1, 0);
    }

    public Color Evaluate(float time) {
      var ck = colorKeys.OrderBy(k => k.time).ToArray();
      var ak = alphaKeys.OrderBy(k => k.time).ToArray();
      var (i, j, f) = span(time, ck.Select(k => k.time).ToArray());
      var c = Color.LerpUnclamped(ck[i].color, ck[j].color, f);
      (i, j, f) = span(time, ak.Select(k => k.time).ToArray());
      c.a = ak[i].alpha + (ak[j].alpha - ak[i].alpha) * f;
      return c;
    }
  }
}
