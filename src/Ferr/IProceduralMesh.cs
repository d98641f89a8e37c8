/*
 * Two contracts. One is for meshes that expose their data and filter and rebuild fully or
 * partially on request. The other is for objects painted by a brush between begin and end calls.
 */
using UnityEngine;

namespace Ferr
{

    public interface IProceduralMesh
    {
        Mesh MeshData { get; }
        MeshFilter MeshFilter { get; }
        void Build(bool aFullBuild);
    }

    public interface IBlendPaintable
    {
        bool OverridePainting { get; }
        void OnPaint( Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor );
        bool OnSetPaintObject();
        void OnBeginPaint();
        void OnEndPaint();
    }

}
