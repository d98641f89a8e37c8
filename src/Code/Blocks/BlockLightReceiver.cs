/*
 * Registers with the light manager while enabled and tints all its sprites with a gradient color,
 * multiplied by a base color, read at a light level built from car distance, static light and
 * global light.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks
{
  public class BlockLightReceiver : MonoBehaviour, IMB_OnDisable, IMB_OnEnable
  {
    [SerializeField, NotNull] private SpriteRenderer[] sprites;
    [SerializeField] private Color baseColor;

    [System.NonSerialized, Inspect, ReadOnly] public float staticLightComputed;
    [Inspect, ReadOnly] private float calculatedLight;

    public void OnEnable() => BlockLightManager.addBlockLight(this);
    public void OnDisable() => BlockLightManager.removeBlockLight(this);

    public void colorBlockSprites(Vector3 carPos, Gradient gradient, float lightDistance, float globalLightValue) {
      Color gradColor = gradient.Evaluate(getGradientValue(carPos, lightDistance, globalLightValue)) * baseColor;
      foreach(SpriteRenderer sr in sprites) sr.color = gradColor;
    }

    private float getGradientValue(Vector3 lightSource, float lightDistance, float globalLightValue)
    {
      float distance = Vector2.Distance(transform.position, lightSource);
      float distance01 = Mathf.Clamp01(1f - (distance / lightDistance));
      // Example: the car is 2 units away and lightDistance is 8, which gives 0.75. Static light of
      // -0.5 plus global light of 0.2 is raised to 0, so the gradient is read at 0.75.
      calculatedLight = distance01 + Mathf.Max(0, staticLightComputed + globalLightValue);
      return Mathf.Clamp01(calculatedLight);
    }



  }
}
