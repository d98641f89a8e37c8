/*
 * An empty component that marks the logo's object in the UI.
 */
using UnityEngine;

namespace Assets.Code.UI {
  public class LogoUIBinding : MonoBehaviour {}
}
