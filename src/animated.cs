using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animates a 4x4 sprite sheet at 30 frames per second, with one material copy shared by every
/// object whose original shared material matches.
/// </summary>
public class Animated : MonoBehaviour {
  private new Renderer renderer;
  private static readonly Dictionary<Material, int> lastTicks = new Dictionary<Material, int>();

  private static readonly Dictionary<int, Material> dict = new Dictionary<int, Material>();

  private const int uvAnimationTileX = 4; //4 = 16//4 animations per row 4*4=16 = num of animation frames
  private const int uvAnimationTileY = 4; //4 = 16//4 animations per row
  private const float framesPerSecond = 30.0f;

  // Splits the texture into a grid and animates it
  void Start() {
    renderer = GetComponent<Renderer>();

    // Keyed by the original material's id, so each source material gets exactly one copy and all
    // objects on it animate together.
    var instanceId = renderer.sharedMaterial.GetInstanceID();
    if (!dict.ContainsKey(instanceId)) {
      var mat = new Material(renderer.sharedMaterial);
      mat.name += " (Copy)";
      dict.Add(instanceId, mat);
    }

    renderer.sharedMaterial = dict[instanceId];
  }

  private float uTime = 0;
  void Update() {
    // lastTicks is static and kept per material copy, so only the first Animated on each material
    // to update in a frame advances that material's animation; the rest return early.
    if (lastTicks.TryGetValue(renderer.sharedMaterial, out var lastTick) && lastTick == Time.frameCount) return;
    lastTicks[renderer.sharedMaterial] = Time.frameCount;
    // uTime belongs to whichever instance on the material runs first each frame, so the sheet
    // keeps stepping as long as some instance on it updates.
    uTime += Time.deltaTime;

    // Calculate index
    int index = Mathf.RoundToInt(uTime * framesPerSecond);

    // repeat when exhausting all frames
    index = index % (uvAnimationTileX * uvAnimationTileY);

    // Size of every tile
    Vector2 tiles = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);

    // split into horizontal and vertical index
    var uIndex = index % uvAnimationTileX;
    var vIndex = index / uvAnimationTileX;

    // Row 0 is at the top of the texture, so V counts down; e.g. index 5 gives u 0.25, v 0.5.
    var offset = new Vector2(uIndex * tiles.x, 1.0f - tiles.y - vIndex * tiles.y);

    renderer.sharedMaterial.mainTextureOffset = offset;
    renderer.sharedMaterial.mainTextureScale = tiles;
  }
}
