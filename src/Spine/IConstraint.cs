/*
 * Updatable constraints carrying an Order value for sequencing updates.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
