using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The fuel refill offer: free, bought, or for a rewarded video.
  /// </summary>
  public class GasRefillPanelBinding : MonoBehaviour {
    public GameObject closeButton, freeRefill, buyRefill, watchVideo;

    public void show() => gameObject.SetActive(true);
    public void hide() => gameObject.SetActive(false);
  }
}
