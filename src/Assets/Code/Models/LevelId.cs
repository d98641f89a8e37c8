namespace Assets.Code.Models {
  /// <summary>
  /// Zero-based index of a level in its world.
  /// </summary>
  public struct LevelId {
    public readonly int id;
    public LevelId(int id) { this.id = id; }
  }
}
