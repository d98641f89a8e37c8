/*
 * Wraps mining speed data with its price as one serializable level entry.
 */
using System;

[Serializable]
public class MiningSpeedDataWithPrice : LevelData<MiningSpeedData> { }
