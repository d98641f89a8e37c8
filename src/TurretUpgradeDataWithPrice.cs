/*
 * Wraps a turret upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class TurretUpgradeDataWithPrice : LevelData<TurretUpgradeData> { }
