// Stand-in for the Unity engine (UnityEngine): GameObject, its components, active state, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> compList = new List<Component>();
    [NonSerialized] internal SceneData homeScene; // set on roots only
    [NonSerialized] internal bool dying;
    [NonSerialized] bool active = true;
    [NonSerialized] Transform _transform;

    public GameObject() : this("New Game Object") {}
    public GameObject(string name) : this(name, new Transform(), Host.activeScene) {}
    internal GameObject(string name, Transform transform, SceneData scene) {
      this.name = name;
      _transform = (Transform) addRaw(transform);
      if (scene != null) transform.moveUnder(null, scene);
    }

    public Transform transform => _transform;
    public GameObject gameObject => this;
    public string tag { get; set; } = "Untagged";
    /// <summary>
    /// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
    /// </summary>
    public int layer { get; set; }
    public bool CompareTag(string tag) => this.tag == tag;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) {
      if (active == value) return;
      active = value;
      Host.sync(this);
    }
    internal void setActiveRaw(bool value) => active = value;

    // in a loaded scene, active and not being destroyed: gets lifecycle calls
    internal bool isLive {
      get {
        if (destroyed) return false;
        for (var t = transform; ; t = t.parent) {
          if (!t.gameObject.active || t.gameObject.dying) return false;
          if (t.parent == null) return t.gameObject.homeScene != null && t.gameObject.homeScene.loaded;
        }
      }
    }

    internal Component addRaw(Component c) {
      c.go = this;
      compList.Add(c);
      return c;
    }

    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      if (typeof(Transform).IsAssignableFrom(type))
        return type == transform.GetType() ? transform : _transform = transform.swapTo(type);
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
      var c = addRaw((Component) Host.create(type));
      (c as MonoBehaviour)?.syncLifecycle();
      return c;
    }

    public Component GetComponent(Type type) => compList.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));
    public T[] GetComponents<T>() => compList.OfType<T>().ToArray();

    IEnumerable<GameObject> tree(bool includeInactive) =>
      includeInactive || activeInHierarchy
        ? new[] { this }.Concat(transform.childList.SelectMany(c => c.gameObject.tree(includeInactive)))
        : Enumerable.Empty<GameObject>();
    public T GetComponentInChildren<T>(bool includeInactive = false) =>
      tree(includeInactive).SelectMany(go => go.compList.OfType<T>()).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
      tree(includeInactive).SelectMany(go => go.compList.OfType<T>()).ToArray();
    public T GetComponentInParent<T>(bool includeInactive = false) {
      for (var t = transform; t != null; t = t.parent)
        if (includeInactive || t.gameObject.activeInHierarchy)
          foreach (var c in t.gameObject.compList) if (c is T found) return found;
      return default;
    }

    /// <summary>
    /// A tag that is not defined just matches nothing here, giving null or an empty array, unlike
    /// Unity, which throws for a tag not set up in the project.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) =>
      Host.liveObjects().FirstOrDefault(go => go.CompareTag(tag));
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.liveObjects().Where(go => go.CompareTag(tag)).ToArray();
  }
}
