namespace Assets.Code.Models {
  /// <summary>
  /// The level's number as the player sees it: the first level is 1.
  /// </summary>
  public class LevelNumber {
    public readonly int value;
    public LevelNumber(LevelId id) { value = id.id + 1; }
  }
}
