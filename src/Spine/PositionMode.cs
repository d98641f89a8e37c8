/*
 * Path position given as a fixed value or a percent.
 */
namespace Spine {
	public enum PositionMode {
		Fixed, Percent
	}
}
