// Stand-in for the Unity engine (UnityEngine): renderers, sprites, textures, materials, meshes and cameras.
using System;

namespace UnityEngine {
  public class Texture2D : Object {}
  public sealed class Sprite : Object {}
  public sealed class Mesh : Object {}
  public sealed class MeshFilter : Component {}

  public class Material : Object {
    public Color color { get; set; } = Color.white;
    public Vector2 mainTextureOffset { get; set; }
    public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
    public Material() {}
    public Material(Material source) {
      name = source.name;
      color = source.color;
      mainTextureOffset = source.mainTextureOffset;
      mainTextureScale = source.mainTextureScale;
    }
  }

  public class Renderer : Component {
    public Material sharedMaterial { get; set; }
    [NonSerialized] Material instance;
    // Reading `material` gives this renderer its own copy of the shared material, once.
    public Material material {
      get {
        if (sharedMaterial && sharedMaterial != instance)
          sharedMaterial = instance = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
        return sharedMaterial;
      }
      set => sharedMaterial = instance = value;
    }
    public int sortingOrder { get; set; }
  }

  public class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
  }

  // An orthographic camera of size 5 looking down -z at a 1280x720 screen; screen (0,0) is the bottom left corner.
  public sealed class Camera : Behaviour {
    const int width = 1280, height = 720;
    const float pixelsPerUnit = height / 2f / 5;
    public int pixelWidth => width;
    public int pixelHeight => height;

    public Vector3 WorldToScreenPoint(Vector3 p) {
      var c = transform.position;
      return new Vector3((p.x - c.x) * pixelsPerUnit + width / 2f, (p.y - c.y) * pixelsPerUnit + height / 2f, p.z - c.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 s) {
      var c = transform.position;
      return new Vector3((s.x - width / 2f) / pixelsPerUnit + c.x, (s.y - height / 2f) / pixelsPerUnit + c.y, s.z + c.z);
    }
  }
}
