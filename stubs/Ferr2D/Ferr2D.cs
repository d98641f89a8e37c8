// Stand-in for Ferr2D terrain: path terrain and its material.
using UnityEngine;

public class Ferr2DT_TerrainMaterial : ScriptableObject {}

public class Ferr2DT_PathTerrain : MonoBehaviour {
  public Ferr2DT_TerrainMaterial TerrainMaterial { get; private set; }

  public void ForceMaterial(Ferr2DT_TerrainMaterial aMaterial, bool aForceUpdate, bool aRecreateColliders = true) =>
    TerrainMaterial = aMaterial;
}
