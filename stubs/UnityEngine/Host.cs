// Stand-in for the Unity engine (UnityEngine): the host's frame loop, lifecycle calls, coroutines and delivered input (stand-in only API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  // components that the physics step moves (Rigidbody2D and the like)
  internal interface IHostPhysics { void hostPhysicsStep(float dt); }

  public static class Host {
    internal static readonly List<SceneData> scenes = new List<SceneData>();
    internal static SceneData activeScene;
    static readonly SceneData prefabs = new SceneData("(prefabs)") { loaded = false };
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, double due)> toDestroy = new List<(Object, double)>();
    static readonly List<(GameObject a, GameObject b, Vector2 normal, bool trigger)> contacts =
      new List<(GameObject, GameObject, Vector2, bool)>();

    static Host() => reset();

    // destroys every scene object at once, clears scenes and prefabs, Time back to 0, Random reseeded; PlayerPrefs kept
    public static void reset() {
      foreach (var go in scenes.SelectMany(s => s.roots).ToArray())
        try { destroyNow(go); } catch (Exception e) { Debug.LogException(e); }
      foreach (var go in prefabs.roots.ToArray()) destroyNow(go);
      behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); contacts.Clear(); scenes.Clear();
      scenes.Add(activeScene = new SceneData("Main"));
      Time.reset();
      Input.reset();
      Random.InitState(0);
      Debug.logs.Clear();
      Gizmos.lines.Clear();
    }

    public static void step(int frames = 1) { for (var i = 0; i < frames; i++) frame(); }

    static void frame() {
      Time.advance();
      for (var again = true; again;) {
        again = false;
        foreach (var b in behaviours.ToArray())
          if (b.onEnabled && !b.started) {
            b.started = again = true;
            if (call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
          }
      }
      // FixedUpdate and the physics step run exactly once per frame here, with
      // Time.fixedDeltaTime; Unity runs them as many times as the elapsed time calls for, zero
      // times included.
      every("FixedUpdate");
      foreach (var go in liveObjects().ToArray())
        foreach (var p in go.compList.OfType<IHostPhysics>().ToArray()) p.hostPhysicsStep(Time.fixedDeltaTime);
      contacts.RemoveAll(c => !c.a.isLive || !c.b.isLive);
      foreach (var c in contacts.ToArray()) {
        if (c.trigger) triggerSend(c.a, c.b, "OnTriggerStay2D");
        else collisionSend(c.a, c.b, c.normal, "OnCollisionStay2D");
      }
      every("Update");
      foreach (var c in coroutines.ToArray())
        if (!c.done && c.ranInFrame != Time.frameCount && c.ready) c.advance();
      coroutines.RemoveAll(c => c.done);
      every("LateUpdate");
      var due = toDestroy.Where(d => d.due <= Time.now + 1e-6).ToArray();
      toDestroy.RemoveAll(d => d.due <= Time.now + 1e-6);
      foreach (var d in due) destroyNow(d.obj);
      behaviours.RemoveAll(b => b.removed);
    }

    static void every(string method) {
      foreach (var b in behaviours.ToArray()) if (b.onEnabled && b.started) call(b, method);
    }

    // a root object kept out of the running scene: no lifecycle calls under it
    public static GameObject prefab(string name) => new GameObject(name, new Transform(), prefabs);

    // an object active in the hierarchy comes before inactive ones of the same name
    public static GameObject find(string name) {
      IEnumerable<GameObject> inTree(GameObject go) =>
        (go.name == name ? new[] { go } : new GameObject[0]).Concat(go.transform.childList.SelectMany(c => inTree(c.gameObject)));
      var found = scenes.Where(s => s.loaded).SelectMany(s => s.roots).SelectMany(inTree).ToList();
      return found.FirstOrDefault(f => f.activeInHierarchy) ?? found.FirstOrDefault();
    }

    /// <summary>
    /// Sends the Enter message at once, at the moment of the call; Unity sends contact messages
    /// from its physics step after FixedUpdate.
    /// </summary>
    public static void trigger(GameObject a, GameObject b) {
      contacts.Add((a, b, default, true));
      triggerSend(a, b, "OnTriggerEnter2D");
    }
    public static void triggerExit(GameObject a, GameObject b) {
      contacts.RemoveAll(c => c.trigger && c.a == a && c.b == b);
      triggerSend(a, b, "OnTriggerExit2D");
    }
    public static void collide(GameObject a, GameObject b, Vector2 normal) {
      contacts.Add((a, b, normal, false));
      a.GetComponentInParent<Rigidbody2D>()?.touching.Add(b);
      b.GetComponentInParent<Rigidbody2D>()?.touching.Add(a);
      collisionSend(a, b, normal, "OnCollisionEnter2D");
    }
    public static void collideExit(GameObject a, GameObject b) {
      var c = contacts.FirstOrDefault(x => !x.trigger && x.a == a && x.b == b);
      contacts.RemoveAll(x => !x.trigger && x.a == a && x.b == b);
      a.GetComponentInParent<Rigidbody2D>()?.touching.Remove(b);
      b.GetComponentInParent<Rigidbody2D>()?.touching.Remove(a);
      collisionSend(a, b, c.normal, "OnCollisionExit2D");
    }

    static void triggerSend(GameObject a, GameObject b, string message) {
      send(a, message, b.GetComponent<Collider2D>());
      send(b, message, a.GetComponent<Collider2D>());
    }
    static void collisionSend(GameObject a, GameObject b, Vector2 normal, string message) {
      send(a, message, new Collision2D(a, b, normal));
      send(b, message, new Collision2D(b, a, -normal));
    }
    // to the scripts of the object and of its body's object, disabled ones too
    static void send(GameObject go, string message, object arg) {
      if (!go.isLive) return;
      var body = go.GetComponentInParent<Rigidbody2D>();
      foreach (var target in body && body.gameObject != go ? new[] { go, body.gameObject } : new[] { go })
        foreach (var b in target.compList.OfType<MonoBehaviour>().ToArray()) if (b.awoken && !b.removed) call(b, message, arg);
    }

    public static void click(GameObject go) => pointer<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e));
    public static void down(GameObject go) => pointer<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e));
    public static void up(GameObject go) => pointer<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e));

    // the nearest object up from go with an active handler gets the event
    static void pointer<T>(GameObject go, Action<T, PointerEventData> handle) {
      if (!go.isLive) return;
      for (var t = go.transform; t != null; t = t.parent) {
        var handlers = t.gameObject.compList.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
        if (handlers.Length == 0) continue;
        // The event's position is the clicked object's world position; Unity gives the pointer's
        // screen position.
        var e = new PointerEventData { position = go.transform.position };
        foreach (var h in handlers) handle((T) (object) h, e);
        return;
      }
    }

    internal static IEnumerable<GameObject> liveObjects() {
      IEnumerable<GameObject> tree(GameObject go) =>
        go.activeSelf ? new[] { go }.Concat(go.transform.childList.SelectMany(c => tree(c.gameObject))) : new GameObject[0];
      return scenes.Where(s => s.loaded).SelectMany(s => s.roots.ToArray()).SelectMany(tree).Where(go => !go.dying);
    }

    internal static object create(Type type) =>
      type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
        is ConstructorInfo c ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);

    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    // lifecycle and message methods by name, public or private, inherited; the argument may be left out
    internal static object call(MonoBehaviour target, string name, object arg = null) {
      var type = target.GetType();
      if (!methods.TryGetValue((type, name), out var m)) {
        for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
          m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
        methods[(type, name)] = m;
      }
      // An exception thrown by a script escapes to whoever called step or the sending method, and
      // the rest of that work is skipped; Unity logs it and goes on with the other scripts.
      return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
    }

    internal static void sync(GameObject go) {
      foreach (var b in go.compList.OfType<MonoBehaviour>().ToArray()) b.syncLifecycle();
      foreach (var child in go.transform.childList.ToArray()) sync(child.gameObject);
    }

    internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
      if (!owner.gameObject.isLive) {
        Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
        return null;
      }
      var c = new Coroutine(owner, routine);
      coroutines.Add(c);
      c.advance();
      return c;
    }
    internal static void stopCoroutines(MonoBehaviour owner) {
      foreach (var c in coroutines) if (c.owner == owner) c.done = true;
    }

    internal static void destroyLater(Object obj, float delay) => toDestroy.Add((obj, Time.now + delay));

    // OnDisable for the whole tree, then OnDestroy, then gone
    internal static void destroyNow(Object obj) {
      if (obj.destroyed) return;
      switch (obj) {
        case GameObject go:
          go.dying = true;
          sync(go);
          var all = go.GetComponentsInChildren<Component>(true);
          foreach (var b in all.OfType<MonoBehaviour>()) if (b.awoken) call(b, "OnDestroy");
          var t = go.transform;
          if (t.parent != null) t.parent.childList.Remove(t); else go.homeScene?.roots.Remove(go);
          foreach (var c in all) {
            c.gameObject.destroyed = c.destroyed = true;
            if (c is MonoBehaviour b) b.removed = true;
          }
          break;
        case Transform _:
          Debug.LogError("Destroying the transform component is not permitted.");
          break;
        case Component c:
          if (c is MonoBehaviour mb) {
            mb.removed = true;
            mb.syncLifecycle();
            if (mb.awoken) call(mb, "OnDestroy");
          }
          c.gameObject.compList.Remove(c);
          c.destroyed = true;
          break;
        default:
          obj.destroyed = true;
          break;
      }
    }
  }
}
