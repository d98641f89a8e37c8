/*
 * Wraps a laser upgrade's data with its price as one level entry.
 */
using System;
using UnityEngine;

[Serializable]
public class LaserUpgradeDataWithPrice : LevelData<LaserUpgradeData> { }
