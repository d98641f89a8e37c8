/*
 * Each frame, finds the car body's transform and tints every registered BlockLight within
 * renderDistance of it, using the gradient and lightDistance. The light set and the cached
 * transform are static, so they are shared by all managers. Nothing is tinted while no car exists.
 */
using System.Collections.Generic;
using Assets.Code.Screens.PlayScreen;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Blocks
{
    class BlockLightManager : MonoBehaviour, IMB_Update
    {
        [HideInInspector]
        public static readonly HashSet<BlockLight> blockLights = new HashSet<BlockLight>();
        public float lightDistance;

        [HideInInspector]
        private static Option<Transform> playerTransformOpt = Option<Transform>.None;

        [SerializeField]
        private Gradient colorGradient = new Gradient();
        [SerializeField]
        private float renderDistance;

        /// <summary>
        /// Searches for the player transform every frame until a car exists, then caches it in a
        /// static field until that car is destroyed.
        /// </summary>
        public void Update() {
            // The second test uses Unity's bool conversion on the cached Transform, so a destroyed
            // car triggers a fresh lookup.
            if (playerTransformOpt.isNone || !playerTransformOpt.__unsafeGetValue) {
                var carInstance = PlayScreen.carInstance;
                playerTransformOpt = carInstance.map(car => car.body.transform);
            }
            if (playerTransformOpt.isNone) return;

            var playerTrans = playerTransformOpt.__unsafeGetValue;
            // Squared distances are compared instead of distances; with renderDistance 10, a light
            // at offset (6,8) has squared distance 100 and is included.
            var renderDistanceSq = renderDistance*renderDistance;
            var playerPos = playerTrans.position;
            foreach (var blockLight in blockLights) {
                var isVisible = (blockLight.transform.position - playerPos).sqrMagnitude <= renderDistanceSq;
                if (isVisible) {
                    blockLight.colorBlockSprites(playerPos, colorGradient, lightDistance);
                }
            }
        }
    }
}
