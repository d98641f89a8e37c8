/*
 * Shows a level button's state: setWorld activates one star image per completed achievement flag
 * for the level, and shows the label and background only when the level can be played, or the lock
 * image otherwise.
 */
using Assets.Code.Models;
using UnityEngine.UI;

namespace Assets.Code {
  class LevelButtonAdvanced : LevelButton {
    public Image star1;
    public Image star2;
    public Image star3;
    public Image specialStar;

    public override void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);

      var achievements = world.getCompletedAchievements(levelId);

      setStar(star1, achievements._1);
      setStar(star2, achievements._2);
      setStar(star3, achievements._3);
      setStar(specialStar, achievements._4);
      
      var unlocked = world.canPlayLevel(levelId);

      label.gameObject.SetActive(unlocked);
      if (lockImage) lockImage.gameObject.SetActive(!unlocked);
      if (background) background.enabled = unlocked;
    }

    private static void setStar(Image image, bool got) {
      image.gameObject.SetActive(got);
    }
  }
}
