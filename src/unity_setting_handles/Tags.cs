namespace unity_setting_handles {
  /// <summary>
  /// The project's tags.
  /// </summary>
  public static class Tags {
    public const string
      finish = "Finish",
      Enemy = "Enemy",
      skateboard_obstacle = "skateboard_obstacle",
      fire = "Fire";
  }
}
