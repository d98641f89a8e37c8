// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (lifecycle, coroutines), ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine {
  public class Component : Object {
    [NonSerialized] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string tag) => go.CompareTag(tag);
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
  }

  public class Behaviour : Component {
    bool _enabled = true;
    public bool enabled {
      get => _enabled;
      set { if (_enabled == value) return; _enabled = value; (this as MonoBehaviour)?.syncLifecycle(); }
    }
    public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool awoken, onEnabled, started, removed;

    public Coroutine StartCoroutine(IEnumerator routine) => Host.startCoroutine(this, routine);
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

    // brings Awake/OnEnable/OnDisable in line with whether the object is live and enabled
    internal void syncLifecycle() {
      var live = !removed && go.isLive;
      if (live && !awoken) {
        awoken = true;
        Host.behaviours.Add(this);
        Host.call(this, "Awake");
        live = !removed && go.isLive;
      }
      var want = live && enabled;
      if (want && !onEnabled) { onEnabled = true; Host.call(this, "OnEnable"); }
      else if (!want && onEnabled) { onEnabled = false; Host.call(this, "OnDisable"); }
      if (!live) Host.stopCoroutines(this);
    }
  }

  public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
    /// <summary>
    /// Only constructs the object; Unity's CreateInstance also calls the new object's Awake and
    /// OnEnable.
    /// </summary>
    public static ScriptableObject CreateInstance(Type type) => (ScriptableObject) Host.create(type);
  }
}
