/*
 * Spawns copies of a block prefab at its own position, parented to itself, and records enabled
 * instances in a static tracker shared by all streams. spawnTime is exposed read-only.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks
{
  using UnityEngine.Serialization;
  using com.tinylabproductions.TLPLib.Data;

  public class BlockStream : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
  {
    public static readonly ActiveInstanceTracker<BlockStream> instances = new ActiveInstanceTracker<BlockStream>();
    [SerializeField] private Block spawn;
    [SerializeField, FormerlySerializedAs("spawnTime")] private float _spawnTime;

    public float spawnTime => _spawnTime;

    public void spawnBlock() =>
      Instantiate(spawn, transform.position, Quaternion.identity, transform);

    public void OnEnable() => instances.onEnable(this);
    public void OnDisable() => instances.onDisable(this);
  }
}
