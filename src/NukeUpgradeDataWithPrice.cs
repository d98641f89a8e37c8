/*
 * Wraps a nuke upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class NukeUpgradeDataWithPrice : LevelData<NukeUpgradeData> { }
