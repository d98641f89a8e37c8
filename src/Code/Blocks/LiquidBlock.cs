/*
 * Moving block storing a sideways pressure direction, shown read-only in the inspector.
 */
using AdvancedInspector;

namespace Code.Blocks {
  public class LiquidBlock : Block {
    public override bool isMovingBlock => true;

    [Inspect, ReadOnly]
    public Pressure pressure = Pressure.None;

    public enum Pressure : byte { None, ToLeft, ToRight }
  }
}
