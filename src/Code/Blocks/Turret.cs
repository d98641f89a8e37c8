/*
 * Aims a turret at enemies inside its trigger area and shoots at a fixed interval while it has a
 * target. Trigger enter and exit, plus each enemy's disable event, add and remove enemy body
 * transforms in a set. The first one added starts a repeating shot timer. When one leaves, the
 * next is taken from the set, and once the set is empty the timer is cancelled and a reset tween
 * replays. Update turns the pivot toward the current target each frame.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  using System.Collections.Generic;
  using com.tinylabproductions.TLPLib.Components.dispose;
  using com.tinylabproductions.TLPLib.Extensions;
  using com.tinylabproductions.TLPLib.Functional;
  using unity_setting_handles;

  public class Turret : MonoBehaviour, IMB_Update, IMB_OnDisable, IMB_OnTriggerEnter2D, IMB_OnTriggerExit2D {
    [SerializeField, NotNull] Transform parent;
    
    /// <summary>
    /// Seconds between shots while a target is set.
    /// </summary>
    [SerializeField] float shootTimer = 1; 
    
    [SerializeField, CreateDerived] CodeEvent[] onShotEvt;
    
    [SerializeField, NotNull] GameObject projectile;
    [SerializeField, NotNull] Transform shootPosition;

    [SerializeField, NotNull] DOTweenAnimation resetPosition;

    /// <summary>
    /// Enemy body transforms currently in range, each stored once.
    /// </summary>
    readonly HashSet<Transform> _targetList = new HashSet<Transform>();
    /// <summary>
    /// Creatures that already have a disable subscription, so re-entering the trigger does not add
    /// another.
    /// </summary>
    readonly HashSet<Creature> _watched = new HashSet<Creature>();
    Option<Transform> _target = F.none<Transform>();
    Option<Coroutine> _shootTracker = F.none<Coroutine>();

    public void OnTriggerEnter2D(Collider2D collision) {
      var creature = collision.GetComponentInParent<Creature>();
      if (creature && creature.gameObject.CompareTag(Tags.Enemy)) {
        addTarget(creature.bodyTransform);
        // Disabling or destroying an enemy never fires a trigger exit, so the enemy's disable
        // event removes it too. One subscription per enemy, ending with this turret's game object.
        if (_watched.Add(creature)) creature.gameObject.EnsureComponent<OnDisableForwarder>().onEvent.subscribe(
          gameObject.asDisposableTracker(), 
          _ => removeTarget(creature.bodyTransform)
        );
      }
    }

    public void OnTriggerExit2D(Collider2D collision) {
      var creature = collision.GetComponentInParent<Creature>();
      if (creature && creature.gameObject.CompareTag(Tags.Enemy)) {
        removeTarget(creature.bodyTransform);
      }
    }

    public void Update() {
      foreach (var target in _target) {
        lookAt(target.position);
      }
    }

    public void OnDisable() => stopShootCoroutine();


    private void addTarget(Transform target) {
      // Only a target added to an empty set becomes current; later ones wait until a removal.
      var isQueueEmpty = _targetList.isEmpty();
      _targetList.Add(target);
      if (isQueueEmpty) setTarget(target);
    }

    private void removeTarget(Transform target) {
      _targetList.Remove(target);
      // The next target is whatever element the set yields first, not the nearest. It is reapplied
      // even when the removed transform was not the current one, which restarts the shot timer.
      var closestTarget = getInQueueTargetPosition();
      foreach (var transform in closestTarget) {
        setTarget(transform);
      }

      if (closestTarget.isNone) {
        _target = F.none<Transform>();
        stopShootCoroutine();
        resetPosition.DORestart(true);
      }
    }
    
    private void setTarget(Transform target) {
      lookAt(target.position);
      // Stopping first keeps only one shot timer running.
      stopShootCoroutine();
      _shootTracker = ASync.EveryXSeconds(shootTimer, this, () => {
        shoot();
        return true;
      }).some();
      _target = F.some(target);
    }

    private Option<Transform> getInQueueTargetPosition() => 
      _targetList.headOption();

    private void lookAt(Vector3 pos) {
      var delta = parent.position - pos;
      // The angle is that of the vector from target to pivot. A target to the right gives 180, so
      // turn 0 and degree 0, meaning no rotation. A target to the left gives 0, so turn 180, a
      // flip around Y. A target above gives -90, so turn 0 and a z rotation of 90.
      var degree = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
      int turn = 180;
      if (degree <= -90f || degree >= 90f) turn = 0;
      degree = degree >= -90f && degree <= 90f ? degree * -1
        : degree - 180;
      parent.rotation = Quaternion.Euler(0, turn, degree);
    }

    private void shoot() {
      // Unity's overloaded object check skips the shot once this turret has been destroyed.
      if (this) {
        Instantiate(projectile, shootPosition.position, parent.rotation);
        onShotEvt?.invoke();
      }
    }
    
    private void stopShootCoroutine() {
      // Does nothing when no timer is running.
      foreach (var coroutine in _shootTracker) {
        coroutine.stop();
        _shootTracker = _shootTracker.none;
      }
    }
  }
}
