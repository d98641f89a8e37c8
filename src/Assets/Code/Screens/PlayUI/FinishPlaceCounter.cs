using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Hidden during the race; at its finish shows the player's place.
  /// </summary>
  public class FinishPlaceCounter : MonoBehaviour {
    [SerializeField, NotNull] Text place;

    public void init(IObservable<FinishData> onRaceFinished) {
      gameObject.SetActive(false);
      onRaceFinished.subscribe(gameObject, data => {
        place.text = data.place.ToString();
        gameObject.SetActive(true);
      });
    }
  }
}
