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
    public string name => data?.name;
    public string path => data?.name;
    public bool isLoaded => data != null && data.loaded;
    public bool IsValid() => data != null;
    public int rootCount => data?.roots.Count ?? 0;
    public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
    public static bool operator ==(Scene a, Scene b) => a.data == b.data;
    public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    public override bool Equals(object o) => o is Scene s && s == this;
    public override int GetHashCode() => data?.GetHashCode() ?? 0;
  }

  public static class SceneManager {
    public static int sceneCount => Host.scenes.Count;
    public static Scene GetActiveScene() => new Scene(Host.activeScene);
    public static bool SetActiveScene(Scene scene) {
      if (!scene.isLoaded) return false;
      Host.activeScene = scene.data;
      return true;
    }
    public static Scene CreateScene(string name) {
      var data = new SceneData(name);
      Host.scenes.Add(data);
      return new Scene(data);
    }
    public static Scene GetSceneByName(string name) => new Scene(Host.scenes.FirstOrDefault(s => s.name == name));
    // by path, or by the scene name that the path's file carries
    public static Scene GetSceneByPath(string scenePath) => new Scene(Host.scenes.FirstOrDefault(s =>
      s.name == scenePath || s.name == Path.GetFileNameWithoutExtension(scenePath ?? "")));
    public static void MoveGameObjectToScene(GameObject go, Scene scene) {
      go.transform.moveUnder(null, scene.data);
      Host.sync(go);
    }
  }
}
