/*
 * Plays levels of the first world through the menu and checks win, loss, health, car control,
 * camera chase and offsets, event filters and counters, trigger layers and level-part swaps. play
 * clears prefs, builds the scene, runs an optional hook, then again clicks the first active world
 * and the level button at the given index and steps once. onGround reports upward contacts for
 * both wheels so the car counts as grounded. Recorder counts the events it receives.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.events;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayScreen;
using Assets.MiniScripts.CodeEvents;
using Assets.MiniScripts.Util;
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPGame.Components.Controller;
using com.tinylabproductions.TLPLib.Compare;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using Example;
using UnityEngine;
using Xunit;
using static Example.Program;

namespace Game.Tests {
  public class PlayTests {
    /// <summary>
    /// Counts how often it is fired, so filters and numeric events can be checked by count.
    /// </summary>
    class Recorder : CodeEvent {
      public int count;
      public override void onEvent() => count++;
    }

    static WorldModel hills => MenuPart.main.worlds[0];
    static Vector3 camera => PlayPart.binding.gameCamera.transform.position;

    // Starts the game, then the level from the first world's level select.
    static PlayScreen play(int level = 0, Action beforeStart = null) {
      PlayerPrefs.DeleteAll();
      build();
      // Runs after the scene is built but before the level starts, so it can change saved progress
      // or level data first.
      beforeStart?.Invoke();
      return again(level);
    }

    static PlayScreen again(int level) {
      // Clicks the first world button that is active.
      Host.click(obj("worlds").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).First().gameObject);
      var select = (LevelSelectScreen.Init) MenuPart.main.screens.sc.active.value;
      Host.click(select.gameObject.GetComponentsInChildren<LevelButton>()[level].gameObject);
      // One step lets the session start, so PlayScreen.instance is set when it is read.
      Host.step();
      return PlayScreen.instance.get;
    }

    static void onGround() {
      Host.collide(obj("wheel-left"), obj("track"), Vector2.up);
      Host.collide(obj("wheel-right"), obj("track"), Vector2.up);
    }

    static void near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

    static Recorder recorder() => new GameObject("recorder").AddComponent<Recorder>();

    [Fact]
    public void levelWonSavesProgressAndReturnsToLevelSelect() {
      var session = play();
      var coins = MenuPart.main.coins.coins.value;
      onGround();
      Host.down(obj("forward"));
      Host.step(50);
      var car = session.car.body.position;
      Assert.True(car.x > 1);
      // The camera follows the car on x, compared to three places.
      Assert.Equal(car.x, camera.x, 3);
      Host.trigger(obj("chassis"), obj("finish-gate"));
      // The win ends the session, returns to level select, opens level 1, marks three
      // achievements, adds 50 coins and counts one finish.
      Assert.Equal(PlayState.FINISHED, session.playState.value);
      Assert.True(PlayScreen.instance.isNone);
      Assert.IsType<LevelSelectScreen.Init>(MenuPart.main.screens.sc.active.value);
      Assert.True(hills.canPlayLevel(new LevelId(1)));
      Assert.Equal(F.t(true, true, true, false), hills.getCompletedAchievements(new LevelId(0)));
      Assert.Equal(coins + 50, MenuPart.main.coins.coins.value);
      Assert.Equal(1u, PrefVal.player.uinteger("finished-times", 0).value);
    }

    [Fact]
    public void headHitEndsTheLevelLostAndCounts() {
      var session = play();
      // A downward head contact on the track fails the level.
      Host.collide(obj("car-head"), obj("track"), Vector2.down);
      Assert.Equal(PlayState.FAILED, session.playState.value);
      Assert.True(PlayScreen.instance.isNone);
      Assert.False(hills.isCompleted(new LevelId(0)));
      Assert.Equal(1u, session.levelParams.timesPlayerLostThisLevel.value);
      // Playing the level again counts a second play.
      Assert.Equal(2u, again(0).levelParams.timesPlayerPlayedThisLevel.value);
      Assert.Equal(0u, PrefVal.player.uinteger("finished-times", 0).value);
    }

    [Fact]
    public void healthTakesHeadHitsBeforeTheRunFails() {
      // Level 1 needs level 0 done first; there the first head hit leaves 1 health and the run
      // goes on.
      var session = play(1, () => hills.completeLevel(new LevelId(0), 1));
      Host.collide(obj("car-head"), obj("track"), Vector2.down);
      Assert.Equal(1u, session.car.healthOpt.get.currentHealth.value);
      Assert.Equal(PlayState.PLAYING, session.playState.value);
      Host.collide(obj("car-head"), obj("track"), Vector2.down);
      Assert.Equal(PlayState.FAILED, session.playState.value);
    }

    [Fact]
    public void carPushesOnTheGroundAndTiltsInTheAir() {
      var body = play().car.body;
      onGround();
      InputController.playerActions.right.set(true);
      Host.step(10);
      Assert.True(body.velocity.x > 0);
      // On the ground the right input pushes the car forward without turning it.
      Assert.Equal(0, body.angularVelocity);
      var speed = body.velocity.x;
      InputController.playerActions.right.set(false);
      Host.collideExit(obj("wheel-left"), obj("track"));
      Host.collideExit(obj("wheel-right"), obj("track"));
      Host.down(obj("backward"));
      Host.step(10);
      Assert.True(body.angularVelocity < 0);
      // In the air, backward input turns the car with negative angular velocity and does not add
      // speed.
      Assert.True(body.velocity.x <= speed);
    }

    [Fact]
    public void cameraChasesTheTowerAndComesBack() {
      var session = play();
      // Resets the chase so the state starts at None.
      session.chase.resetChase(1, Vector3.zero);
      Assert.Equal(CameraChaseController.ChaseState.None, session.chase.state);
      Host.triggerExit(obj("chassis"), obj("lookout"));
      Assert.Equal(CameraChaseController.ChaseState.Chasing, session.chase.state);
      Host.step(100);
      // After 100 frames of chasing the camera is within 0.01 of (20, 8, −40).
      near(new Vector3(20, 8, -40), camera);
      Host.triggerExit(obj("chassis"), obj("lookout-end"));
      Host.step(10);
      // Leaving the end trigger switches to returning, which ends within 20 more frames with the
      // camera back on the car.
      Assert.Equal(CameraChaseController.ChaseState.Returning, session.chase.state);
      Host.step(20);
      Assert.Equal(CameraChaseController.ChaseState.None, session.chase.state);
      Assert.Equal(session.car.body.position.x, camera.x, 3);
    }

    [Fact]
    public void theSecondCheckpointMovesTheCameraOffsetOverTime() {
      var session = play();
      Host.triggerExit(obj("chassis"), obj("checkpoint"));
      Host.step(60);
      // The first checkpoint exit leads to z −10 after 60 frames.
      Assert.Equal(-10, camera.z, 3);
      Host.triggerExit(obj("chassis"), obj("checkpoint"));
      Host.step(25);
      // After the second exit the camera is at z −15 after 25 frames and reaches an offset of (0,
      // 4, −20) from the car after 50 more.
      Assert.Equal(-15, camera.z, 3);
      Host.step(50);
      near(new Vector3(0, 4, -20) + (Vector3) session.car.body.position, camera);
    }

    [Fact]
    public void theFlagWavesTheCameraNearOnlyAfterALoss() {
      play();
      obj("flag").GetComponent<Spine.Unity.SkeletonAnimation>().state.raise("wave");
      Host.step(60);
      // Before any loss the wave leaves z at −10; after a loss, jump has no effect and wave moves
      // the camera to −6.
      Assert.Equal(-10, camera.z, 3);
      Host.collide(obj("car-head"), obj("track"), Vector2.down);
      again(0);
      obj("flag").GetComponent<Spine.Unity.SkeletonAnimation>().state.raise("jump");
      Host.step(60);
      Assert.Equal(-10, camera.z, 3);
      obj("flag").GetComponent<Spine.Unity.SkeletonAnimation>().state.raise("wave");
      Host.step(60);
      Assert.Equal(-6, camera.z, 3);
    }

    [Theory]
    [InlineData(true, Operator.Equal, 1u, true)]
    [InlineData(false, Operator.LessThan, 2u, false)]
    public void theFilterComparesTheLevelsCounts(bool lost, Operator op, uint against, bool fires) {
      play();
      Host.collide(obj("car-head"), obj("track"), Vector2.down);
      again(0);
      var events = recorder();
      var filter = events.gameObject.AddComponent<CodeEventFilter>()
        .set("_numberToCompare", lost ? NumberToCompare.TimesPlayerLostThisLevel : NumberToCompare.TimesPlayerPlayedThisLevel).set("_operator", op).set("_compareAgainst", against).set("_events", new CodeEvent[] { events });
      filter.onEvent();
      Assert.Equal(fires ? 1 : 0, events.count);
    }

    [Fact]
    public void numericEventFiresEachHoldingEntryOnEachChange() {
      Host.reset();
      // The entry type is private and nested, so it is found and created through reflection.
      var entry = typeof(NumericEvent).GetNestedType("OnNumber", BindingFlags.NonPublic);
      var events = new[] { recorder(), recorder(), recorder(), recorder() };
      var entries = Array.CreateInstance(entry, 3);
      var comparers = new[] { NumericEvent.Comparers.Equal, NumericEvent.Comparers.GreaterThan, NumericEvent.Comparers.LessThan };
      for (var i = 0; i < 3; i++)
        entries.SetValue(Activator.CreateInstance(entry, true).set("number", 2).set("comparer", comparers[i]).set("codeEvents", i == 0 ? new CodeEvent[] { events[0], events[3] } : new CodeEvent[] { events[i] }), i);
      var go = Host.prefab("numbers");
      go.AddComponent<NumericEvent>().set("onNumberEvents", entries).set("startingNumber", 5);
      var numeric = UnityEngine.Object.Instantiate(go).GetComponent<NumericEvent>();
      numeric.addNumber(-3);
      numeric.changeNumber(3);
      numeric.changeNumber(4);
      numeric.changeNumber(1);
      // The counts match 5, 2, 3, 4 and 1 each compared with 2: Equal fires once for events 0 and
      // 3 on one entry, GreaterThan three times and LessThan once.
      Assert.Equal(new[] { 1, 3, 1, 1 }, events.Select(e => e.count));
    }

    [Fact]
    public void triggerExitCountsOnlyTheMasksLayersAndOnlyOnce() {
      var session = play();
      var other = new GameObject("other").AddComponent<BoxCollider2D>().gameObject;
      // A fresh collider object does not start the chase.
      Host.triggerExit(other, obj("lookout"));
      Assert.Equal(CameraChaseController.ChaseState.None, session.chase.state);
      obj("checkpoint").GetComponent<UnityEventOnTriggerExitLayer>().enabled = false;
      // With the checkpoint's component disabled, two exits leave z at −10 and never reach −15.
      Host.triggerExit(obj("chassis"), obj("checkpoint"));
      Host.triggerExit(obj("chassis"), obj("checkpoint"));
      Host.step(60);
      Assert.Equal(-10, camera.z, 3);
      Host.triggerExit(obj("chassis"), obj("lookout"));
      session.resetChase(0);
      Host.step();
      // After resetChase(0), a second lookout exit does not start the chase again.
      Host.triggerExit(obj("chassis"), obj("lookout"));
      Assert.Equal(CameraChaseController.ChaseState.None, session.chase.state);
    }

    [Fact]
    public void swappersPickFromTheLevelPartAndLogWhatIsMissing() {
      play();
      Assert.StartsWith("rock-", obj("rock").GetComponent<SpriteRenderer>().sprite.name);
      Assert.Equal("pine(Clone)", obj("trees").transform.GetChild(0).name);
      Assert.Equal("dirt", obj("terrain").GetComponent<Ferr2DT_PathTerrain>().TerrainMaterial.name);
      Host.trigger(obj("track"), obj("pond"));
      // The track entering the pond plays nothing; the chassis entering twice plays a single
      // splash.
      Assert.Empty(SoundInfo.source.oneShots);
      Host.trigger(obj("chassis"), obj("pond"));
      Host.trigger(obj("chassis"), obj("pond"));
      Assert.Equal("splash", SoundInfo.source.oneShots.Single().name);
      // Missing or empty swap types are logged by type name.
      Assert.Contains(Debug.logs, l => l.Contains("[SpriteSwap] Type \"sign\" is empty"));
      Assert.Contains(Debug.logs, l => l.Contains("[SpriteSwap] Type \"palm\" does not exist in current Level Part"));
    }

    [Fact]
    public void swappersLogALevelWithoutPart() {
      // Clearing the level's part before starting logs the missing Level Part and leaves the rock
      // without a sprite.
      play(0, () => hills.data.levels[0].GetComponent<Level>().set("_worldBindingLp", null));
      Assert.Contains(Debug.logs, l => l.Contains("[PrefabSwap] Level Part not found"));
      Assert.Null(obj("rock").GetComponent<SpriteRenderer>().sprite);
    }
  }
}
