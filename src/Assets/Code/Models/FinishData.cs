namespace Assets.Code.Models {
  /// <summary>
  /// The player's place at the finish of a race, and whether that place wins it.
  /// </summary>
  public class FinishData {
    public readonly uint place;
    public readonly bool won;

    public FinishData(uint place, bool won) {
      this.place = place;
      this.won = won;
    }
  }
}
