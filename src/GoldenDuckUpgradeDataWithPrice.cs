/*
 * Wraps a golden duck upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class GoldenDuckUpgradeDataWithPrice : LevelData<GoldenDuckUpgradeData> { }
