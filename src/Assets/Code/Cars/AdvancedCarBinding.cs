using System;

namespace Assets.Code.Cars {
  /// <summary>
  /// An advanced car's binding, with the stats its car drives by.
  /// </summary>
  public class AdvancedCarBinding : CarBinding {
    [Serializable] public class Stats {
      public float acceleration, maxSpeed, tilt, wheelsFriction;
    }

    public Stats stats = new Stats();
  }
}
