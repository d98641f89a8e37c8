using com.tinylabproductions.TLPLib.Reactive;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// What every play UI layout is given: the player's car and the play state.
  /// </summary>
  public class StandardPlayUIParameters {
    public readonly BaseCar car;
    public readonly IRxVal<PlayScreen.PlayState> playState;

    public StandardPlayUIParameters(BaseCar car, IRxVal<PlayScreen.PlayState> playState) {
      this.car = car;
      this.playState = playState;
    }
  }
}
