using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// On the car's sprites: where the dragon's shots leave its mouth.
  /// </summary>
  public class DragonShootPositionBinding : MonoBehaviour {
    public Transform shootPosition;
  }
}
