/*
 * Adds itself to the shared static light set while enabled; the manager calls colorBlockSprites to
 * tint every sprite by distance from a source.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Blocks
{
    class BlockLight : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
    {
        [SerializeField, NotNull]
        SpriteRenderer[] sprites;

        [SerializeField]
        Color baseColor;

        public void OnEnable() => BlockLightManager.blockLights.Add(this);

        public void OnDisable() => BlockLightManager.blockLights.Remove(this);

        public void colorBlockSprites(Vector3 carPos, Gradient gradient, float lightDistance) {
            var color = gradient.Evaluate(getGradientValue(carPos, lightDistance))*baseColor;
            foreach (var sprite in sprites) sprite.color = color;
        }

        private float getGradientValue(Vector3 lightSource, float lightDistance) {
            var distance = Vector2.Distance(transform.position, lightSource);
            // Distance divided by lightDistance and capped at 1: with lightDistance 4, a block 2
            // away samples the gradient at 0.5 and one 10 away samples it at 1.
            return Mathf.Min(distance/lightDistance, 1f);
        }
    }
}
