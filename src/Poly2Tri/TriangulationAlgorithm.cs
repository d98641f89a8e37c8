/*
 * Available triangulation algorithms; only the sweep algorithm is declared.
 */
namespace Poly2Tri
{
    public enum TriangulationAlgorithm : int
    {
        DTSweep
    }
}
