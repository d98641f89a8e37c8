using System;
using Assets.Code.Screens.Forwarded;
using UnityEngine;

namespace Assets.Code.Models {
  /// <summary>
  /// A world as the scene sets it up: its levels, whether it starts locked and what unlocking costs,
  /// and the level select screen (prefab) it shows its levels on.
  /// </summary>
  [Serializable] public class WorldData {
    public string name;
    public GameObject[] levels;
    public bool locked;
    public int coinPrice;
    public string productId;
    public LevelSelectScreen levelSelect;
  }
}
