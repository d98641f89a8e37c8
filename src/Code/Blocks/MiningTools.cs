/*
 * Keeps the player's owned mining tools in a persisted set, written one byte per tool, and maps
 * mining time categories to numeric multipliers. addItem writes back a new set containing the
 * tool; adding an owned tool leaves the set unchanged.
 */
using System.Collections.Immutable;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Logger;

namespace Code.Blocks {
  public static class MiningTools {
    private static readonly ISerializedRW<MiningTool> 
      serializedRw = SerializedRW
      .mapTry(SerializedRW.byte_, (byte u) => (MiningTool)u, an => (byte)an);
    private static readonly PrefVal<ImmutableHashSet<MiningTool>> 
      _list = PrefVal.player.hashSet("Mining item list", serializedRw);

    public static float toMultiplier(this MiningTime time) {
      switch (time) {
        case MiningTime.Short:    return 1;
        case MiningTime.Medium:   return 2;
        case MiningTime.Long:     return 3.5f;
        case MiningTime.VeryLong: return 5;
        default:
          // Unknown values are logged and fall back to the Short multiplier.
          Log.d.error($"Unknown mining time {time}");
          return 1;
      }
    }

    public static bool has(this MiningTool type) => _list.value.Contains(type);
    
    /// <summary>
    /// ImmutableHashSet.Add returns a new set, so assigning it back to value is what records the
    /// tool.
    /// </summary>
    public static void addItem(MiningTool item) => _list.value = _list.value.Add(item);

    public enum MiningTime : byte { Short, Medium, Long, VeryLong }
    public enum MiningTool : byte { Pickaxe, Axe, Shovel, WaterBucket, LavaBucket }
  }
}
