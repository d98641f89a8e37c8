/*
 * Spawns creature prefabs around the player on a timer, but only during one day-cycle state, and
 * caps how many are alive at once. A caller starts it with a current-state getter and the grid
 * manager. Each tick asks the manager for a position and instantiates a random prefab as a child
 * of this object. Spawned creatures get a back-reference for decrementCount, and killCreatures
 * fires each tracked creature's die event.
 */
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  public class CreatureSpawner : MonoBehaviour {
    [SerializeField, FormerlySerializedAs("state")]
    DayCycle.DayCycleState _runOn;
    [SerializeField]
    DayCycle.DayCycleStateOption _killUponState;
    [SerializeField, NotNull, com.tinylabproductions.TLPLib.validations.NonEmptyAttribute]
    Creature[] creatures;

    [SerializeField]
    uint maxSpawnedCreatures;

    [SerializeField]
    float spawnTimer;

    [SerializeField]
    float distanceFromPlayer;

    [SerializeField]
    float distanceToSpawn;

    [Inspect, ReadOnly]
    int count = 0;

    public ImmutableHashSet<Creature> spawnedCreatures { get; set; } = ImmutableHashSet
      <Creature>.Empty;

    public DayCycle.DayCycleState runOn => _runOn;
    public DayCycle.DayCycleStateOption killUponState => _killUponState;
    public void decrementCount() => count--;

    private Rng rng = Rng.now;

    public void killCreatures() {
      foreach (var creature in spawnedCreatures)
        creature.dieEvt.invoke();
      spawnedCreatures = ImmutableHashSet<Creature>.Empty;
    }

    public void start(System.Fn<DayCycle.DayCycleState> getCurrentState, BlockGridManager manager) =>
      ASync.EveryXSeconds(spawnTimer, this, () => {
        var curState = getCurrentState();
        if (runOn == curState && count < maxSpawnedCreatures) spawnCreature(manager);
        // Spawns only while in runOn and under the cap, and returns false as soon as the state
        // differs.
        return runOn == curState;
      });

    void spawnCreature(BlockGridManager manager) {
      var maybePos = manager.getMonsterSpawnPosition(distanceFromPlayer, distanceToSpawn);

      foreach (Vector2 pos in maybePos) {
        var creature = creatures.random(ref rng).get;
        var spawned = Instantiate(creature, pos, Quaternion.identity);
        spawned.setCreatureSpawnerRef(this);
        spawned.transform.SetParent(transform);
        spawnedCreatures = spawnedCreatures.Add(spawned);
        count++;
      }
    }
  }
}
