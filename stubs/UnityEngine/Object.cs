// Stand-in for the Unity engine (UnityEngine): Object, its lifetime (Destroy) and cloning (Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  public class Object {
    static int lastId;
    [NonSerialized] int id;
    [NonSerialized] string _name = "";
    [NonSerialized] internal bool destroyed;

    public virtual string name { get => _name; set => _name = value; }
    public int GetInstanceID() => id != 0 ? id : id = ++lastId;
    public override int GetHashCode() => GetInstanceID();
    public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && !this;
    public override string ToString() => $"{name} ({GetType().FullName})";

    static bool alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static implicit operator bool(Object o) => alive(o);
    public static bool operator ==(Object a, Object b) => !alive(a) && !alive(b) || ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    // deferred to the end of the frame in which t seconds have passed
    public static void Destroy(Object obj, float t = 0f) { if (obj) Host.destroyLater(obj, t); }

    public static T[] FindObjectsOfType<T>() where T : Object =>
      Host.liveObjects().SelectMany(go => go.compList).OfType<T>().ToArray();

    public static T Instantiate<T>(T original) where T : Object => (T) instantiate(original, null, true, null, default);
    public static T Instantiate<T>(T original, Transform parent) where T : Object =>
      (T) instantiate(original, parent, false, null, default);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      (T) instantiate(original, parent, worldPositionStays, null, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T) instantiate(original, null, true, position, rotation);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent)
      where T : Object => (T) instantiate(original, parent, true, position, rotation);

    static Object instantiate(Object original, Transform parent, bool stays, Vector3? position, Quaternion rotation) {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      var map = new Dictionary<Object, Object>();
      if (original is GameObject || original is Component) {
        var src = original is Component c ? c.gameObject : (GameObject) original;
        var go = cloneTree(src, map);
        go.name = src.name + "(Clone)";
        foreach (var kv in map) if (kv.Key is Component) copyFields(kv.Key, kv.Value, map, 0);
        var t = go.transform;
        t.moveUnder(parent, null);
        if (position.HasValue) { t.position = position.Value; t.rotation = rotation; }
        else if (stays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
        Host.sync(go);
        return map[original];
      }
      var copy = (Object) original.MemberwiseClone();
      copy.id = 0;
      copyFields(original, copy, map, 0);
      copy.name = original.name + "(Clone)";
      return copy;
    }

    static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map) {
      var go = new GameObject(src.name, (Transform) Host.create(src.transform.GetType()), null) {
        tag = src.tag, layer = src.layer
      };
      go.setActiveRaw(src.activeSelf);
      map[src] = go;
      map[src.transform] = go.transform;
      foreach (var c in src.compList.Skip(1)) map[c] = go.addRaw((Component) Host.create(c.GetType()));
      foreach (var child in src.transform.childList) cloneTree(child.gameObject, map).transform.moveUnder(go.transform, null);
      return go;
    }

    // engine types keep all their state; scripts only their serialized fields (public or [SerializeField])
    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    static FieldInfo[] fieldsOf(Type type) {
      if (fieldCache.TryGetValue(type, out var fs)) return fs;
      var list = new List<FieldInfo>();
      for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (isEngine(t)
              ? f.FieldType.IsValueType || serializable(f.FieldType)
              : (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && serializable(f.FieldType)))
            list.Add(f);
      return fieldCache[type] = list.ToArray();
    }

    static bool isEngine(Type t) =>
      t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine");

    static bool serializable(Type t) =>
      t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (
        t.IsArray ? t.GetArrayRank() == 1 && serializable(t.GetElementType())
        : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? serializable(t.GetGenericArguments()[0])
        : !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && (
          isEngine(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
        )
      );

    static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
      foreach (var f in fieldsOf(src.GetType())) f.SetValue(dst, copyValue(f.GetValue(src), map, depth));
    }

    static object copyValue(object v, Dictionary<Object, Object> map, int depth) {
      switch (v) {
        // A null field of a plain serializable class stays null in the clone; Unity's serializer
        // gives a fresh default instance there.
        case null: return null;
        case Object o: return map.TryGetValue(o, out var m) ? m : o;
        // a listener on a component of the copied hierarchy (a scene's wiring) calls the clone
        case Delegate d when d.Target is Object o && map.TryGetValue(o, out var clone):
          // Listeners added with AddListener are copied this way too; Unity's Instantiate copies
          // only the persistent listeners set in the editor.
          return Delegate.CreateDelegate(d.GetType(), clone, d.Method);
        case string _: return v;
        case Array a: {
          var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
          for (var i = 0; i < a.Length; i++) r.SetValue(copyValue(a.GetValue(i), map, depth), i);
          return r;
        }
      }
      var t = v.GetType();
      if (t.IsPrimitive || t.IsEnum || t.IsValueType && isEngine(t) || !serializable(t)) return v;
      if (v is IList l) {
        var r = (IList) Activator.CreateInstance(t);
        foreach (var e in l) r.Add(copyValue(e, map, depth));
        return r;
      }
      if (depth >= 10) return t.IsValueType ? v : null;
      // The copy takes the value's runtime type; Unity's serializer, without SerializeReference,
      // copies by the field's declared type and drops data of a derived class.
      var copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : Host.create(t);
      copyFields(v, copy, map, depth + 1);
      return copy;
    }
  }
}
