/*
 * Tessellator options: winding rules, output element kinds and contour orientation. Also holds a
 * callback that merges several vertices' data, with weights, into data for a new vertex at a
 * position.
 */
namespace LibTessDotNet
{
    public enum WindingRule : int
    {
        EvenOdd,
        NonZero,
        Positive,
        Negative,
        AbsGeqTwo
    }

    public enum ElementType
    {
        Polygons,
        ConnectedPolygons,
        BoundaryContours
    }

    public enum ContourOrientation
    {
        Original,
        Clockwise,
        CounterClockwise
    }

    public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);
}
