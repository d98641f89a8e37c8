/*
 * Screen elements that need the advanced game model to initialize.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IAdvancedScreenElement {
    void initAdvanced(AdvancedGameModel model);
  }
}
