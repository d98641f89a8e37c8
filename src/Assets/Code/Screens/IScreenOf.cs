/*
 * Marks a screen with a type parameter and adds no members.
 */
namespace Assets.Code.Screens {
  public interface IScreen<A> : IScreen {}
}
