// Stand-in for LibTessDotNet: the vertex position type.
namespace LibTessDotNet {
  public struct Vec3 {}
}
