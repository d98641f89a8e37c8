
/// <summary>
/// Terrain edge directions and fill modes; None is pinned to 100.
/// </summary>
public enum Ferr2DT_TerrainDirection  {
	Top,
	Left,
	Right,
	Bottom,
	None=100
}

public enum Ferr2DT_FillMode  {
	Closed,
	Skirt,
	None,
	InvertedClosed,
	FillOnlyClosed,
	FillOnlySkirt
}
