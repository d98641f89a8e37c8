// Stand-in for the Unity engine (UnityEngine): Mathf and the seedable Random.
using System;

namespace UnityEngine {
  public static class Mathf {
    public const float PI = (float) Math.PI;
    public const float Infinity = float.PositiveInfinity;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Min(float a, float b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Round(float f) => (float) Math.Round(f);
    public static int RoundToInt(float f) => (int) Math.Round(f);
    public static float Sqrt(float f) => (float) Math.Sqrt(f);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Atan2(float y, float x) => (float) Math.Atan2(y, x);
  }

  public static class Random {
    static System.Random rng = new System.Random(0);
    public static void InitState(int seed) => rng = new System.Random(seed);
    /// <summary>
    /// NextDouble never gives 1, so value and the float Range never reach their top; Unity's are
    /// inclusive of it.
    /// </summary>
    public static float value => (float) rng.NextDouble();
    public static float Range(float min, float max) => min + value * (max - min);
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
  }
}
