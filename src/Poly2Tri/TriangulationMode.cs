/*
 * Triangulation modes: unconstrained, constrained, or polygon.
 */
namespace Poly2Tri
{
    public enum TriangulationMode : int
    {
        Unconstrained, Constrained, Polygon
    }
}
