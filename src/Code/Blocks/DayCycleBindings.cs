/*
 * Serializable day-cycle settings: day, night and transition durations plus the tied creature
 * spawners, each exposed read-only over a renamed field that FormerlySerializedAs keeps loadable.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  [Serializable]
  public class DayCycleBindings {
    [SerializeField, FormerlySerializedAs("dayDuration")]
    float _dayDuration;
    public float dayDuration => _dayDuration;

    [SerializeField, FormerlySerializedAs("nightDuration")]
    float _nightDuration;
    public float nightDuration => _nightDuration;

    [SerializeField, FormerlySerializedAs("transitionDuration")]
    float _transitionDuration;
    public float transitionDuration => _transitionDuration;

    [SerializeField, FormerlySerializedAs("creatureSpawners")]
    CreatureSpawner[] _creatureSpawners;
    public CreatureSpawner[] creatureSpawners => _creatureSpawners;
  }
}
