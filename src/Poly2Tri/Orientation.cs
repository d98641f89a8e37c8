/*
 * Orientation of point triples: clockwise, counter-clockwise, or collinear.
 */
namespace Poly2Tri
{
    public enum Orientation {
        CW, CCW, Collinear
    }
}
