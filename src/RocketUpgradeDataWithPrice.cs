/*
 * Wraps a rocket upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class RocketUpgradeDataWithPrice : LevelData<RocketUpgradeData> { }
