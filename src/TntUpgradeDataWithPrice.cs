/*
 * Wraps a TNT upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class TntUpgradeDataWithPrice : LevelData<TntUpgradeData> { }
