/*
 * Texture loading and unloading hooks for atlas pages, plus wrap modes.
 */
using System;

namespace Spine {
	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (Object texture);
	}

	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}
}
