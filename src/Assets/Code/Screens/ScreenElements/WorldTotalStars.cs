/*
 * Keeps a label showing the world's total star count, updated whenever that count changes.
 */
using JetBrains.Annotations;
using Assets.Code.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  class WorldTotalStars : MonoBehaviour, IWorldBoundedScreenElement {
    [SerializeField, NotNull] Text text;

    public void init(WorldModel world) {
      world.totalStars.subscribe(gameObject, num => { text.text = num.ToString(); });
    }
  }
}
