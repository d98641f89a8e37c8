namespace Assets.Code.Utils {
  /// <summary>
  /// Shortcuts for testers (such as rewards without a real ad); off in the game.
  /// </summary>
  public static class TestingShortcuts {
    public static bool enabled;
  }
}
