/*
 * A MonoBehaviour with no members; it adds no behaviour to its object.
 */
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class PausePanelBinding : MonoBehaviour {}
}
