/*
 * A ScriptableObject holding, for each string key, an array of sprites, prefabs, Ferr2D terrain
 * materials or sound infos. Each array is wrapped in a serializable struct and each map in a
 * concrete UDictionary subclass. The getters expose the same maps as plain dictionaries.
 */
using System;
using System.Collections.Generic;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A level's part of its world's look: per swap type, the sprites, prefabs, terrain materials and
  /// sounds that the asset swappers pick one from.
  /// </summary>
  public class WorldBindingLevelPart : ScriptableObject {
    /// <summary>
    /// Wrapping an array in a struct lets it be a dictionary value, since Unity does not serialize
    /// nested arrays directly.
    /// </summary>
    [Serializable] public struct SpriteArray { public Sprite[] array; }
    [Serializable] public struct PrefabArray { public GameObject[] array; }
    [Serializable] public struct Ferr2DMatArray { public Ferr2DT_TerrainMaterial[] array; }
    [Serializable] public struct SoundInfoArray { public SoundInfo[] array; }

    [Serializable] public class SpriteArrays : UDictionary<string, SpriteArray> {}
    [Serializable] public class PrefabArrays : UDictionary<string, PrefabArray> {}
    [Serializable] public class Ferr2DMatArrays : UDictionary<string, Ferr2DMatArray> {}
    [Serializable] public class SoundInfoArrays : UDictionary<string, SoundInfoArray> {}

    [SerializeField] SpriteArrays _assetSwapSprites = new SpriteArrays();
    [SerializeField] PrefabArrays _assetSwapPrefabs = new PrefabArrays();
    [SerializeField] Ferr2DMatArrays _assetSwapFerrMat = new Ferr2DMatArrays();
    [SerializeField] SoundInfoArrays _assetSwapSoundInfo = new SoundInfoArrays();

    /// <summary>
    /// Returns the serialized map itself, so changes made through it change the asset's data.
    /// </summary>
    public IDictionary<string, SpriteArray> assetSwapSprites => _assetSwapSprites;
    public IDictionary<string, PrefabArray> assetSwapPrefabs => _assetSwapPrefabs;
    public IDictionary<string, Ferr2DMatArray> assetSwapFerrMat => _assetSwapFerrMat;
    public IDictionary<string, SoundInfoArray> assetSwapSoundInfo => _assetSwapSoundInfo;
  }
}
