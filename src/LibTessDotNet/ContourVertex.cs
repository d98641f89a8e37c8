/*
 * Tessellator input vertex: a position plus arbitrary caller data carried along.
 */
namespace LibTessDotNet
{
    public struct ContourVertex
    {
        public Vec3 Position;
        public object Data;
    }
}
