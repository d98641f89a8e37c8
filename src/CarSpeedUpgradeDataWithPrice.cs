/*
 * Wraps a car speed upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class CarSpeedUpgradeDataWithPrice : LevelData<CarSpeedUpgradeData> { }
