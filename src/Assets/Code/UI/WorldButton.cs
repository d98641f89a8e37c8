/*
 * Sets up a world's button. It names the object by number and labels it with the number and the
 * world's name. It keeps the lock icon and the star count in step with the world's reactive values
 * and exposes the button's clicks.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  /// <summary>
  /// A world's button: its number and name, its stars, and the lock while it is locked.
  /// </summary>
  public class WorldButton : MonoBehaviour {
    [SerializeField] Text label, stars;
    [SerializeField] GameObject lockIcon;
    public Transform innerElement;

    public class Init {
      public readonly IObservable<Unit> onClick;

      public Init(WorldButton backing, WorldModel world, int number, CarMaterialFactory carMaterialFactory) {
        backing.name = $"world-{number}";
        backing.label.text = $"{number}. {world.name}";
        // These subscriptions are tied to the button's game object, so they end with it.
        world.unlocked.subscribe(backing.gameObject, unlocked => backing.lockIcon.SetActive(!unlocked));
        world.totalStars.subscribe(backing.gameObject, num => backing.stars.text = num.ToString());
        onClick = backing.gameObject.uiClick();
      }

      /// <summary>
      /// Scales the element to 110% over half a second.
      /// </summary>
      public static Tweener createWorldBounceAnimation(Transform innerElement) =>
        innerElement.DOScale(Vector3.one * 1.1f, .5f);
    }
  }
}
