using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  /// <summary>
  /// A level's button: its number, and the lock while the world says it cannot be played. Clicks
  /// report the level, locked or not.
  /// </summary>
  public class LevelButton : MonoBehaviour {
    public Text label;
    public Image lockImage;
    public Image background;

    LevelId levelId;
    string baseName;

    public IObservable<LevelId> uiClick => gameObject.uiClick().map(_ => levelId);

    public void SetActive(bool active) => gameObject.SetActive(active);

    /// <summary>
    /// The button is named after its level ("level3"), to tell the clones apart.
    /// </summary>
    protected void setLevelId(LevelId levelId) {
      this.levelId = levelId;
      baseName = baseName ?? name.Replace("(Clone)", "");
      name = baseName + (levelId.id + 1);
      label.text = (levelId.id + 1).ToString();
    }

    public virtual void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);
      if (lockImage) lockImage.gameObject.SetActive(!world.canPlayLevel(levelId));
    }
  }
}
