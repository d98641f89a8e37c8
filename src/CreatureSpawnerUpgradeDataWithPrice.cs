/*
 * Wraps a creature spawner upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class CreatureSpawnerUpgradeDataWithPrice : LevelData<CreatureSpawnerUpgradeData> { }
