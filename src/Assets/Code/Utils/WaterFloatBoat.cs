using System.Collections.Generic;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// A floater point of a boat-like car: in water while its trigger overlaps any liquid block.
  /// </summary>
  public class WaterFloatBoat : MonoBehaviour, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
    readonly HashSet<Collider2D> liquids = new HashSet<Collider2D>();
    readonly IRxRef<bool> _inWater = RxRef.a(false);
    public IRxVal<bool> inWater => _inWater;

    public void OnTriggerEnter2D(Collider2D other) {
      if (other.GetComponentInParent<LiquidBlock>() && liquids.Add(other)) _inWater.value = true;
    }

    public void OnTriggerExit2D(Collider2D other) {
      if (liquids.Remove(other)) _inWater.value = liquids.Count > 0;
    }
  }
}
