/*
 * Blend modes for rendering: normal, additive, multiply, screen.
 */
namespace Spine {
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
