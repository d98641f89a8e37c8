/*
 * Wraps a car jump height upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class CarJumpHeightUpgradeDataWithPrice : LevelData<CarJumpHeightUpgradeData> { }
