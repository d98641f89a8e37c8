// Stand-in for the Unity engine (UnityEngine): Transform, the object hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    Vector3 lp, ls = Vector3.one;
    Quaternion lr = Quaternion.identity;
    [NonSerialized] Transform _parent;
    [NonSerialized] internal List<Transform> childList = new List<Transform>();

    protected internal Transform() {}

    public Transform parent { get => _parent; set => SetParent(value); }
    public Transform GetChild(int index) => childList[index];
    public IEnumerator GetEnumerator() => childList.ToArray().GetEnumerator();
    public void SetAsLastSibling() {
      // A root transform returns here without changing its place among the scene's root objects,
      // unlike Unity, where SetAsLastSibling also reorders roots.
      if (_parent == null) return;
      _parent.childList.Remove(this);
      _parent.childList.Add(this);
    }

    public void SetParent(Transform parent) => SetParent(parent, true);
    public void SetParent(Transform parent, bool worldPositionStays) {
      Vector3 p = position, s = lossyScale;
      var r = rotation;
      moveUnder(parent, null);
      if (worldPositionStays) {
        position = p;
        rotation = r;
        var ps = parent == null ? Vector3.one : parent.lossyScale;
        ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
      }
      Host.sync(gameObject);
    }

    SceneData rootScene { get { var t = this; while (t._parent != null) t = t._parent; return t.gameObject.homeScene; } }

    // moves under parent, or to a scene's roots (its own scene, else the active one), keeping local values
    internal void moveUnder(Transform parent, SceneData scene) {
      scene = scene ?? rootScene ?? Host.activeScene;
      if (_parent != null) _parent.childList.Remove(this);
      else gameObject.homeScene?.roots.Remove(gameObject);
      _parent = parent;
      gameObject.homeScene = parent == null ? scene : null;
      if (parent != null) parent.childList.Add(this);
      else scene.roots.Add(gameObject);
    }

    // a RectTransform (or other Transform kind) taking this one's place
    internal Transform swapTo(Type type) {
      var t = (Transform) Host.create(type);
      t.lp = lp; t.lr = lr; t.ls = ls; t._parent = _parent; t.childList = childList;
      foreach (var c in childList) c._parent = t;
      if (_parent != null) _parent.childList[_parent.childList.IndexOf(this)] = t;
      t.go = go;
      go.compList[go.compList.IndexOf(this)] = t;
      destroyed = true;
      return t;
    }

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 position {
      get => _parent == null ? lp : _parent.TransformPoint(lp);
      set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? lr : _parent.rotation * lr;
      set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;

    public Vector3 TransformPoint(Vector3 p) {
      var inParent = lp + lr * Vector3.Scale(ls, p);
      return _parent == null ? inParent : _parent.TransformPoint(inParent);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      var d = Quaternion.Inverse(lr) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - lp);
      return new Vector3(d.x / ls.x, d.y / ls.y, d.z / ls.z);
    }

    public Matrix4x4 worldToLocalMatrix {
      get {
        var o = InverseTransformPoint(Vector3.zero);
        return new Matrix4x4(
          InverseTransformPoint(Vector3.right) - o, InverseTransformPoint(Vector3.up) - o, InverseTransformPoint(Vector3.forward) - o
        );
      }
    }

    public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
  }
}
