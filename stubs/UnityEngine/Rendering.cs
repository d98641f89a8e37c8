// Stand-in for the Unity engine (UnityEngine): renderers, sprites, textures, materials, meshes, cameras and the screen.
using System;

namespace UnityEngine {
  public class Texture : Object {}
  public class Texture2D : Texture {}
  public sealed class Sprite : Object {}
  public sealed class Mesh : Object {}
  public sealed class MeshFilter : Component {}

  public class Material : Object {
    public Color color { get; set; } = Color.white;
    public Texture mainTexture { get; set; }
    public Vector2 mainTextureOffset { get; set; }
    public Vector2 mainTextureScale { get; set; } = Vector2.one;
    public Material() {}
    public Material(Material source) {
      name = source.name;
      color = source.color;
      mainTexture = source.mainTexture;
      mainTextureOffset = source.mainTextureOffset;
      mainTextureScale = source.mainTextureScale;
    }
  }

  public class Renderer : Component {
    public bool enabled { get; set; } = true;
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
    public string sortingLayerName { get; set; } = "Default";
  }
  public class MeshRenderer : Renderer {}

  public class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }

  public static class Screen {
    public static int width { get; set; } = 1280;
    public static int height { get; set; } = 720;
  }

  // An orthographic camera looking down -z; screen (0,0) is the bottom left corner.
  public sealed class Camera : Behaviour {
    public bool orthographic { get; set; } = true;
    public float orthographicSize { get; set; } = 5;
    public float aspect => (float) Screen.width / Screen.height;
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;
    float pixelsPerUnit => Screen.height / 2f / orthographicSize;

    public Vector3 WorldToScreenPoint(Vector3 p) {
      var c = transform.position;
      return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, p.z - c.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 s) {
      var c = transform.position;
      return new Vector3((s.x - Screen.width / 2f) / pixelsPerUnit + c.x, (s.y - Screen.height / 2f) / pixelsPerUnit + c.y, s.z + c.z);
    }

    public static Camera main {
      get {
        Camera first = null;
        foreach (var cam in FindObjectsOfType<Camera>()) {
          if (!cam.isActiveAndEnabled) continue;
          if (cam.CompareTag("MainCamera")) return cam;
          first = first ? first : cam;
        }
        return first;
      }
    }
  }
}
