// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes as named sets of root objects.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement {
  internal sealed class SceneData {
    public readonly string name;
    public readonly List<GameObject> roots = new List<GameObject>();
    public bool loaded = true;
    public SceneData(string name) { this.name = name; }
  }

  public struct Scene {
    internal readonly SceneData data;
    internal Scene(SceneData data) { this.data = data; }
    public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
  }

  public static class SceneManager {
    public static Scene CreateScene(string name) {
      var data = new SceneData(name);
      Host.scenes.Add(data);
      return new Scene(data);
    }
    // by path, or by the scene name that the path's file carries
    public static Scene GetSceneByPath(string scenePath) => new Scene(Host.scenes.FirstOrDefault(s =>
      s.name == scenePath || s.name == Path.GetFileNameWithoutExtension(scenePath ?? "")));
    public static void MoveGameObjectToScene(GameObject go, Scene scene) {
      go.transform.moveUnder(null, scene.data);
      Host.sync(go);
    }
  }
}
