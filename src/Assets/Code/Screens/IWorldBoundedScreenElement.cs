/*
 * Screen elements initialized with the world model they belong to.
 */
using Assets.Code.Models;

namespace Assets.Code.Screens {
  public interface IWorldBoundedScreenElement {
    void init(WorldModel world);
  }
}
