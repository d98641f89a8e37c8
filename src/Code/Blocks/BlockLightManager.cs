/*
 * Keeps static sets of light receivers and light sources, shared by every manager instance, and
 * lights receivers in two parts. When a receiver is enabled, or a source is enabled or disabled,
 * each affected receiver's static light is recomputed as the sum of all registered sources'
 * contributions at its distance. Each frame, the manager finds the car's body transform, gathers
 * receivers within render distance of it, and has each recolor its sprites from the car position,
 * the gradient and the global light value.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using Assets.Code;
using Assets.Code.Screens.PlayScreen;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using System.Collections.Generic;

namespace Code.Blocks
{
  public class BlockLightManager : MonoBehaviour, IMB_Update, IMB_OnDisable
  {
    [SerializeField] private float renderDistance;
    [SerializeField] private float lightDistance;
    [Range(0f, 1f)] public float globalLightValue;

    [SerializeField] private Gradient colorGradient = new Gradient();

    [HideInInspector] private static readonly HashSet<BlockLightReceiver> blockLights = new HashSet<BlockLightReceiver>();
    [HideInInspector] private static readonly HashSet<BlockLightSource> lightSources = new HashSet<BlockLightSource>();
    /// <summary>
    /// Scratch list reused by every range query; each query clears it and refills it.
    /// </summary>
    [HideInInspector] private static readonly List<BlockLightReceiver> blockLightsCache = new List<BlockLightReceiver>();

    [HideInInspector] private static Option<Transform> maybePlayerTransform = Option<Transform>.None;

    public static void addBlockLight(BlockLightReceiver bl)
    {
      blockLights.Add(bl);
      refreshStaticLighting(bl);
    }

    public static void removeBlockLight(BlockLightReceiver bl) => blockLights.Remove(bl);

    public static void addLightSource(BlockLightSource bls)
    {
      lightSources.Add(bls);
      lightSourceChanged(bls);
    }

    public static void removeLightSource(BlockLightSource bls)
    {
      lightSources.Remove(bls);
      // The source is already out of the set, so receivers in its range are recomputed without its
      // contribution.
      lightSourceChanged(bls);
    }

    private static void lightSourceChanged(BlockLightSource bls)
    {
      blocksLightsWithinDistance(bls.transform.position, bls.lightDistance, blockLightsCache);
      foreach(BlockLightReceiver bl in blockLightsCache) refreshStaticLighting(bl);
    }

    private static void blocksLightsWithinDistance(Vector3 center, float radius, List<BlockLightReceiver> results)
    {
      results.Clear();
      float radiusSq = radius * radius;
      foreach (BlockLightReceiver blockLight in blockLights)
      {
        Vector3 position = blockLight.transform.position;
        // Only x and y count, so depth is ignored; squared values skip the square root. With
        // radius 3, radiusSq is 9, and a receiver at offset (2, 2) has distSq 8 and is included.
        float distSq = (position.x - center.x) * (position.x - center.x) + (position.y - center.y) * (position.y - center.y);
        if (distSq <= radiusSq)  results.Add(blockLight);
      }
    }

    private static void refreshStaticLighting(BlockLightReceiver bl)
    {
      float val = 0;
      Vector3 blPosition = bl.transform.position;
      foreach (BlockLightSource ls in lightSources)
      {
        val += ls.calculate(Vector3.Distance(blPosition, ls.transform.position));
      }

      bl.staticLightComputed = val;
    }

    public void Update()
    {
      // Looks the car up lazily until one exists, then caches its body transform until it is
      // destroyed.
      if (maybePlayerTransform.isNone || !maybePlayerTransform.get)
      {
        Option<BaseCar> car = PlayScreen.carInstance;
        maybePlayerTransform = car.map(_car => _car.body.transform);
      }

      foreach (Transform playerTransform in maybePlayerTransform)
      {
        var carPos = playerTransform.position;
        blocksLightsWithinDistance(carPos, renderDistance, blockLightsCache);
        foreach (BlockLightReceiver bl in blockLightsCache)
          bl.colorBlockSprites(carPos, colorGradient, lightDistance, globalLightValue);
      }
    }

    public void OnDisable() => maybePlayerTransform = Option<Transform>.None;
  }
}
