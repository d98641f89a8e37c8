/*
 * Wraps a backpack upgrade's data and its price in one serializable level entry.
 */
using System;
using UnityEngine;

[Serializable]
public class BackpackUpgradeDataWithPrice : LevelData<BackpackUpgradeData> { }
