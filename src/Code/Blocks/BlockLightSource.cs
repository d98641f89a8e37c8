/*
 * Registers a light with the manager while enabled. Its contribution falls linearly from 1 at zero
 * distance to 0 at lightDistance, and it is negated for negative light.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks
{
  public class BlockLightSource : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
  {
    [SerializeField, FormerlySerializedAs("lightDistance")] private float _lightDistance;
    [SerializeField] private bool negativeLight;

    public float lightDistance => _lightDistance;

    public float calculate(float distance)
    {
      // Distance 3 with lightDistance 4 gives 0.25.
      float val = Mathf.Clamp01(1 - (distance / _lightDistance));
      return negativeLight ? -val : val;
    }

    public void OnEnable() => BlockLightManager.addLightSource(this);
    public void OnDisable() => BlockLightManager.removeLightSource(this);
  }
}
