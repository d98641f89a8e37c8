/*
 * Wraps an item bomb upgrade's data with its price as one level entry.
 */
using System;

[Serializable]
public class ItemBombUpgradeDataWithPrice : LevelData<ItemBombUpgradeData> { }
