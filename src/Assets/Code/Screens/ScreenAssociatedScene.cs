/*
 * Hides a loaded scene by deactivating its root objects and later restores it. hide deactivates
 * only the roots that are active at that moment and remembers them, so unhide reactivates exactly
 * those and leaves alone any roots that were already inactive. Calling hide twice without an
 * unhide in between only logs a warning, and calling unhide without a prior hide does nothing.
 */
using System.Linq;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Screens {
  public class ScreenAssociatedScene : IScreenAssociatedScene {
    public RuntimeSceneRef sceneRef { get; }
    public ScreenAssociatedScene(RuntimeSceneRef sceneRef) { this.sceneRef = sceneRef; }

    public override string ToString() => 
      $"{nameof(ScreenAssociatedScene)}[" +
      $"{sceneRef}, " +
      $"{nameof(disabledRootObjects)}: {disabledRootObjects.map(a => a.mkStringEnum())}]";

    /// <summary>
    /// None means this scene is not currently hidden by this object; Some holds the roots to bring
    /// back.
    /// </summary>
    Option<GameObject[]> disabledRootObjects = Option<GameObject[]>.None;

    public void hide(ILog log) {
      if (log.isDebug()) log.debug($"Hiding {this}");

      if (disabledRootObjects.isNone) {
        var gosToHide =
          SceneManager.GetSceneByPath(sceneRef.scenePath).GetRootGameObjects()
          .Where(obj => obj.activeSelf)
          .ToArray();
        foreach (var go in gosToHide) go.SetActive(false);
        disabledRootObjects = gosToHide.some();
        if (log.isDebug()) log.debug($"Hidden {this}");
      }
      else {
        if (log.isWarn()) log.warn($"Trying to hide already hidden scene ({sceneRef.sceneName})");
      }
    }

    public void unhide(ILog log) {
      if (log.isDebug()) log.debug($"Unhiding {this}");
      if (disabledRootObjects.isSome) {
        foreach (var go in disabledRootObjects.__unsafeGetValue) {
          // Objects destroyed while the scene was hidden fail Unity's object check and are
          // skipped.
          if (go) go.SetActive(true);
        }
        // Clearing this back to None is what lets a later hide run again.
        disabledRootObjects = disabledRootObjects.none;
        if (log.isDebug()) log.debug($"Unhidden {this}");
      }
    }
  }
}
