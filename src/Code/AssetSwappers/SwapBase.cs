/*
 * Base for components that, on Awake, look up a keyed asset array in the current level part and
 * pass one random element to the subclass. The first extract selects the dictionary and the second
 * unwraps the array from the entry. awake then applies the chosen element. A missing level part,
 * an unknown key or an empty array is logged with typeName and leaves the object unchanged.
 */
using AdvancedInspector;
using Assets.Code;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Logger;
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;

namespace Code.AssetSwappers {
  public abstract class SwapBase<A, B> : MonoBehaviour, IMB_Awake {
    /// <summary>
    /// Inspector-set key into the level part's dictionary.
    /// </summary>
    [SerializeField]
    string type;

    public string getType => type;

    protected abstract IDictionary<string, A> extract(WorldBindingLevelPart lp);
    protected abstract B[] extract(A arrayStruct);
    protected abstract void awake(B element);
    protected abstract string typeName { get; }

    [Inspect, ReadOnly, UsedImplicitly]
    string actualType => type;

    public void Awake() {
      var lp = Level.instance.worldBindingLp;
      if (!lp) {
        Log.d.error($"[{typeName}] Level Part not found");
        return;
      }

      var typeMaybe = extract(lp).get(type);
      if (typeMaybe.isNone) {
        Log.d.error($"[{typeName}] Type \"{type}\" does not exist in current Level Part");
        return;
      }
      var type_ = typeMaybe.get;
      var array = extract(type_);

      // An empty array gives None, so nothing is applied.
      var maybeSprite = array.random();
      if (maybeSprite.isNone) {
        Log.d.error($"[{typeName}] Type \"{type}\" is empty");
        return;
      }
      awake(maybeSprite.get);
    }
  }
}
