/*
 * A component with no members; AdvancedCarBinding extends it, and SpecificInitData carries one.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class CarBinding : MonoBehaviour {}
}
