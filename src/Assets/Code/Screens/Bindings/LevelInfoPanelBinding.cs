using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// The selected level's number and achievements, with play and close buttons.
  /// </summary>
  public class LevelInfoPanelBinding : MonoBehaviour {
    public GameObject playButton, closeButton;
    [SerializeField] Text title, stars;

    public void setLevel(LevelId levelId, WorldModel world) {
      title.text = $"{world.name} level {levelId.id + 1}";
      var a = world.getCompletedAchievements(levelId);
      stars.text = $"{(a._1 ? "*" : "-")}{(a._2 ? "*" : "-")}{(a._3 ? "*" : "-")}{(a._4 ? " +special" : "")}";
    }
  }
}
