/*
 * Supplies materials built from color data, plus one shared Spine material.
 */
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public interface ICarMaterialFactory {
    Material getMaterial(MaterialColorData colorData);
    Material spineMaterial { get; }
  }
}
