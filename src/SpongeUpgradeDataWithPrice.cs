/*
 * Wraps a sponge upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class SpongeUpgradeDataWithPrice : LevelData<SpongeUpgradeData> { }
