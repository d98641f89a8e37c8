namespace unity_setting_handles {
  /// <summary>
  /// The project's layers by index.
  /// </summary>
  public enum Layers {
    Body = 8
  }
}
