// Stand-in for the Unity engine (UnityEngine.Events): events whose listeners are kept in a list, set by code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();

  [Serializable]
  public class UnityEvent {
    // a List subclass, so that Instantiate copies the listeners with the event
    [Serializable] class Calls : List<UnityAction> {}
    Calls listeners = new Calls();
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
  }
}
