
/// <summary>
/// Paths that rebuild themselves, either fully or partially, on request.
/// </summary>
public interface Ferr2D_IPath {
	void Build(bool aFullRebuild);
}
