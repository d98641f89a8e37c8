/*
 * Integration tests for the block world level: each test resets saved prefs, builds the game and
 * opens the level through play(), then drives it by stepping the host, touching grid cells and
 * raising collision and trigger events. Results are read from the speech cues recorded in
 * BlockPart.Said.heard, from scene objects and from their components. The helpers wrap the touch,
 * click, step and scene queries that the tests repeat, and secs() turns the waits into the step
 * counts the assertions depend on.
 */
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Screens.PlayScreen;
using Assets.modules.code_events.Events;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using Example;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Example.Program;

namespace Game.Tests {
  /// <summary>
  /// Each test calls play() or clears prefs itself, so saved tools, progress and indices do not
  /// leak from one test into the next.
  /// </summary>
  public class Blocks2Tests {
    // Starts the game and the block world level, with a pickaxe and an axe owned.
    static PlayScreen play() {
      PlayerPrefs.DeleteAll();
      build();
      // Both tools are owned before the blocks command runs, so the level starts with them
      // available.
      MiningTools.addItem(MiningTools.MiningTool.Pickaxe);
      MiningTools.addItem(MiningTools.MiningTool.Axe);
      // Calls the registered console command with an empty argument array to open the level.
      commands["blocks"](new string[0]);
      return PlayScreen.instance.get;
    }

    /// <summary>
    /// Turns seconds into whole host steps of 0.02 s each, rounded to the nearest step; for
    /// example, secs(0.5f) is 25 steps and secs(1.1f) is 55.
    /// </summary>
    static void secs(float s) => Host.step(Mathf.RoundToInt(s / 0.02f));
    /// <summary>
    /// A touch held on a cell for s seconds and then released is how a block gets mined; the
    /// tutorial test shows that the order and the hold length decide which cue is heard.
    /// </summary>
    static void mine(int x, int y, float s) {
      BlockPart.touch(x, y);
      secs(s);
      BlockPart.release();
    }
    /// <summary>
    /// Selects the main inventory slot and then taps the cell, which places the held block there.
    /// </summary>
    static void place(int x, int y) {
      Host.click(obj("inventory-main"));
      BlockPart.touch(x, y);
      BlockPart.release();
    }
    /// <summary>
    /// Checks whether the cue was recorded at any point earlier in the test, not only by the last
    /// action.
    /// </summary>
    static bool heard(string name) => BlockPart.Said.heard.Contains(name);
    static Creature[] creatures(Creature.CreatureType type) => Object.FindObjectsOfType<Creature>().Where(c => c.type == type).ToArray();
    /// <summary>
    /// Counts turret bolts by the name their instantiated clones get.
    /// </summary>
    static int bolts => Object.FindObjectsOfType<Transform>().Count(t => t.name == "bolt(Clone)");

    [Fact]
    public void miningTutorialGoesInOrderThenTakesOnlyTheMarkedCells() {
      var grid = play().blockGrid.get;
      run("tutorial");
      // Mining the cell at (20, 1) first gives no wood cue. The tutorial wants the stone at (19,
      // 1) first, and only after that does (20, 1) give its cue and the prompt to place.
      mine(20, 1, 1);
      Assert.False(heard("wood-mined"));
      mine(19, 1, 1.1f);
      Assert.True(heard("mined-stone"));
      Assert.False(heard("now-place"));
      mine(20, 1, 0.5f);
      Assert.True(heard("mined-wood") && heard("now-place"));
      // A block placed outside the marked spots leaves the cell empty. The tutorial finishes and
      // hides its panel only after both (19, 2) and (20, 2) are taken.
      place(21, 1);
      Assert.True(grid.getBlock(new Point2D(21, 1)).isNone);
      place(19, 2);
      Assert.True(heard("spot1-taken"));
      Assert.False(heard("tutorial-done"));
      place(20, 2);
      Assert.True(heard("spot2-taken") && heard("tutorial-done"));
      Assert.False(obj("mining-tutorial").activeSelf);
    }

    [Fact]
    public void collectingEveryItemCompletesAndTurnsThePointersToTheFinish() {
      var car = (MinecraftCar) play().car;
      Host.step();
      var pointers = car.GetComponentsInChildren<DirectionPointerBinding>(true);
      // The first two pointers start shown. The third stays hidden until every item is collected,
      // and then it points at the finish.
      Assert.Equal(new[] { true, true, false }, pointers.Select(p => p.gameObject.activeSelf));
      // 11.2 away from the second gem, faded between 10 (0) and 25 (1), 10 out from the car
      Assert.Equal(0.08f, pointers[1].GetComponentInChildren<Renderer>().material.color.a, 2);
      Assert.Equal(10, Vector3.Distance(car.body.position, pointers[1].transform.position), 3);
      // Mining (15, 1) collects one item and hides its pointer. The completion cue and the third
      // pointer come only after (17, 1) is mined as well.
      mine(15, 1, 0.2f);
      Assert.False(pointers[0].gameObject.activeSelf);
      Assert.False(heard("all-collected") || pointers[2].gameObject.activeSelf);
      mine(17, 1, 0.2f);
      Assert.True(heard("all-collected") && pointers[2].gameObject.activeSelf);
      Assert.Equal(new Vector3(16, -1, 0), pointers[2].transform.position);
    }

    [Fact]
    public void dayDuskNightDawnRunOnTheirDurationsWithTheSpawners() {
      var grid = play().blockGrid.get;
      var dusk = obj("dusk").GetComponent<FunTweenManager>().manager;
      secs(1.05f);
      var pig = creatures(Creature.CreatureType.Pig).Single().transform.position;
      // About a second in, one pig has spawned, standing in a free cell with a solid cell below
      // it.
      Assert.True(grid.isPositionTaken(grid.worldToGridPos(pig) + new Point2D(0, -1)));
      Assert.False(grid.isPositionTaken(grid.worldToGridPos(pig)));
      // At about 9.9 s the dusk tween has not started, and a second pig is out. By 10.1 s dusk is
      // playing forward.
      secs(8.85f);
      Assert.False(dusk.isPlaying);
      Assert.Equal(2, creatures(Creature.CreatureType.Pig).Length);
      secs(0.2f);
      Assert.True(dusk.isPlaying && dusk.forwards);
      secs(1.5f);
      // Creepers come one at a time during dusk and night: none 1.5 s after dusk starts, one 0.5 s
      // later and two 3 s after that.
      Assert.Empty(creatures(Creature.CreatureType.Creeper));
      secs(0.5f);
      Assert.Single(creatures(Creature.CreatureType.Creeper));
      secs(3);
      Assert.Equal(2, creatures(Creature.CreatureType.Creeper).Length);
      secs(1.8f);
      // Once dusk has stopped, no creeper has said its cue yet.
      Assert.False(dusk.isPlaying || heard("creeper(Clone)"));
      secs(0.2f);
      // Dawn plays the dusk tween backwards. Each of the two creepers says its cue once, both are
      // gone 1.1 s later, and the pigs stay.
      Assert.True(dusk.isPlaying && !dusk.forwards);
      Assert.Equal(2, BlockPart.Said.heard.Count(n => n == "creeper(Clone)"));
      secs(1.1f);
      Assert.Empty(creatures(Creature.CreatureType.Creeper));
      Assert.Equal(2, creatures(Creature.CreatureType.Pig).Length);
    }

    [Fact]
    public void creaturesWanderGetHitAndTellTheirSpawnerWhenGone() {
      play();
      secs(1.05f);
      var pig = creatures(Creature.CreatureType.Pig).Single();
      var agent = pig.GetComponent<SimpleStateAgent>();
      var skeleton = pig.GetComponentInChildren<SkeletonAnimation>();
      // Records the animation over 300 steps (6 s) to show that the pig switches between idle and
      // walking while it wanders.
      var seen = Enumerable.Range(0, 300).Select(_ => { Host.step(); return skeleton.AnimationName; }).ToList();
      Assert.Contains("idle", seen);
      Assert.Contains("walking", seen);
      // hit while walking: the agent stops
      for (var i = 0; i < 1000 && skeleton.AnimationName != "walking"; i++) Host.step();
      agent.hit();
      Assert.Equal(0, pig.bodyTransform.GetComponent<Rigidbody2D>().velocity.x);
      Assert.Equal("hit", skeleton.AnimationName);
      secs(0.52f);
      Assert.Contains(skeleton.AnimationName, new[] { "idle", "walking" });
      Assert.Equal(2, creatures(Creature.CreatureType.Pig).Length);
      // The die event plays the die animation. After about a second the object is destroyed, so
      // Unity's bool conversion is false, and no spawner still lists it.
      pig.dieEvt.invoke();
      Assert.Equal("die", skeleton.AnimationName);
      secs(1.02f);
      Assert.False(pig);
      Assert.All(Object.FindObjectsOfType<CreatureSpawner>(), s => Assert.DoesNotContain(s.spawnedCreatures, c => ReferenceEquals(c, pig)));
      Assert.Single(creatures(Creature.CreatureType.Pig));
      // the spawner counted the loss, so it spawns again under its cap
      secs(1);
      Assert.Equal(2, creatures(Creature.CreatureType.Pig).Length);
    }

    [Fact]
    public void turretAimsAndFiresAtEachEnemyInItsTriggerAndResetsWhenNoneIsLeft() {
      play();
      // Waits until two creepers exist, because the test takes them by index.
      secs(13.1f);
      var turret = obj("turret");
      var gun = obj("turret-gun").transform;
      var (c1, c2) = (creatures(Creature.CreatureType.Creeper)[0].bodyTransform.gameObject, creatures(Creature.CreatureType.Creeper)[1].bodyTransform.gameObject);
      // A pig in the trigger is not a target, so the gun keeps its identity rotation.
      Host.trigger(turret, obj("pig-body"));
      Assert.Equal(Quaternion.identity, gun.rotation);
      // The same creeper entering twice still counts as one target. The gun turns toward it, and
      // after about a second two bolts exist.
      Host.trigger(turret, c1);
      Host.trigger(turret, c1);
      Assert.NotEqual(Quaternion.identity, gun.rotation);
      secs(1.01f);
      Assert.Equal(2, bolts);
      // When c2 comes in and c1 leaves, the turret keeps firing at c2, and a third bolt appears
      // 0.5 s later.
      Host.trigger(turret, c2);
      Host.triggerExit(turret, c1);
      secs(0.51f);
      Assert.Equal(3, bolts);
      // With no enemy left in the trigger, no bolt is fired and the gun returns to identity.
      Host.triggerExit(turret, c2);
      secs(0.6f);
      Assert.Equal(3, bolts);
      Assert.Equal(Quaternion.identity, gun.rotation);
      // A target that is deactivated inside the trigger, with no exit event, draws no fire.
      Host.trigger(turret, c1);
      c1.transform.parent.gameObject.SetActive(false);
      secs(0.6f);
      Assert.Equal(3, bolts);
    }

    [Fact]
    public void minecraftCarJumpsWithGraceAndIntervalFloatsAndRightsItself() {
      var car = (MinecraftCar) play().car;
      // Zeroes the velocity, presses and releases jump, steps once and returns the upward speed. A
      // result of 0 means the jump was refused.
      float jump() {
        car.body.velocity = Vector2.zero;
        car.toggleJump();
        car.toggleJump();
        Host.step();
        return car.body.velocity.y;
      }
      Host.collide(obj("car-feet"), obj("floor"), Vector2.up);
      Host.step();
      // On the ground the first jump gives about 9.9, and a second one 0.5 s later is refused by
      // the interval.
      Assert.Equal(9.9f, jump(), 1);
      secs(0.5f);
      Assert.Equal(0, jump());
      secs(0.6f);
      // Shortly after leaving the floor a jump still works within the grace time. After 1.1 s off
      // the ground a jump is refused.
      Host.collideExit(obj("car-feet"), obj("floor"));
      secs(0.2f);
      Assert.Equal(9.9f, jump(), 1);
      secs(1.1f);
      Assert.Equal(0, jump());

      var water = Object.FindObjectsOfType<LiquidBlock>()[0].gameObject;
      Host.collide(obj("car-feet"), obj("floor"), Vector2.up);
      // With the bottom floater in water the jump gives about 7.4.
      Host.trigger(obj("floater-bottom"), water);
      Host.step();
      Assert.Equal(7.4f, jump(), 1);
      car.body.velocity = Vector2.zero;
      // While jump is held and the top floater is in water, the car rises at 3 to 4. Once the top
      // floater leaves the water, it goes back to 7.4.
      car.toggleJump();
      Host.trigger(obj("floater-top"), water);
      secs(0.1f);
      Assert.InRange(car.body.velocity.y, 3, 4);
      Host.triggerExit(obj("floater-top"), water);
      Host.step();
      Assert.Equal(7.4f, car.body.velocity.y, 1);
      car.toggleJump();

      // At a 10-degree tilt holding jump applies no turn. Near upside down at 170 degrees it turns
      // the car back, with negative angular velocity.
      car.body.rotation = 10;
      car.toggleJump();
      Host.step();
      Assert.Equal(0, car.body.angularVelocity);
      car.toggleJump();
      car.body.rotation = 170;
      car.toggleJump();
      Host.step();
      Assert.True(car.body.angularVelocity < 0);
    }
  }
}
