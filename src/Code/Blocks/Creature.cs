/*
 * Registers a creature in a static tracker of active instances while the component is enabled. The
 * colliders under its body transform are gathered lazily on first access. When a spawner reference
 * has been set, disabling the creature decrements that spawner's count and removes the creature
 * from the spawner's spawnedCreatures collection.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  using static F;

  public class Creature : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    public static readonly ActiveInstanceTracker<Creature> instances =
      new ActiveInstanceTracker<Creature>();

    /// <summary>
    /// The numbers are written out because Unity saves enums by value. Renumbering would change
    /// which type existing assets load as.
    /// </summary>
    public enum CreatureType : byte {
      Chicken = 0,
      Cow = 1,
      Creeper = 2,
      DogCat = 3,
      Pig = 4,
      Sheep = 5,
      Skeleton = 6
    }

    [SerializeField] CreatureType _type;
    /// <summary>
    /// FormerlySerializedAs keeps data saved under the old field name loading into the renamed
    /// field.
    /// </summary>
    [SerializeField, NotNull, FormerlySerializedAs("bodyTransform")] Transform _bodyTransform;
    [SerializeField, CreateDerived, FormerlySerializedAs("dieEvt")] CodeEvent[] _dieEvt;

    readonly LazyVal<ImmutableArray<Collider2D>> _allColliders;
    public ImmutableArray<Collider2D> allColliders {
      get { return _allColliders.strict; } 
    }

    Option<CreatureSpawner> creatureSpawnerRef = Option<CreatureSpawner>.None;
    
    public Creature() {
      // The lookup is deferred because serialized fields like bodyTransform are not set when the
      // constructor runs. The array is cached after first access, so colliders added later are not
      // included.
      _allColliders = F.lazy(() => bodyTransform.GetComponentsInChildren<Collider2D>().ToImmutableArray());
    }

    public void setCreatureSpawnerRef(CreatureSpawner reference) {
      creatureSpawnerRef = some(reference);
    }

    public void OnEnable() {
      instances.onEnable(this);
    }

    public void OnDisable() {
      instances.onDisable(this);
      // The Option holds zero or one spawner, so creatures spawned without a reference skip this.
      foreach (var creatureSpawner in creatureSpawnerRef) {
        creatureSpawner.decrementCount();
        creatureSpawner.spawnedCreatures = creatureSpawner.spawnedCreatures.Remove(this);
      }
    }

    public CreatureType type { get { return _type; } }
    public Transform bodyTransform { get { return _bodyTransform; } }
    public CodeEvent[] dieEvt { get { return _dieEvt; } }
  }
}
