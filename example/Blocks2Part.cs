// Block world 2, right of the block world's map: gems at (15,1) (17,1), a mining tutorial (`tutorial`), the finish at
// x 22; day 10 s, dusk and dawn 1 s, night 6 s; pigs by day, creepers (enemies) by night; a turret; the Minecraft car.
using System;
using System.Linq;
using System.Reflection;
using Assets.Code.Cars;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Utils;
using Assets.modules.code_events.Events;
using Code.Blocks;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using DG.Tweening;
using Spine.Unity;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Events;
using static Example.FoundationPart;
using State = Code.Blocks.DayCycle.DayCycleState;

namespace Example {
  /// <summary>
  /// Extends the block level made by BlockPart.levels() with gems to collect, a mining tutorial, a
  /// finish, a turret, creatures on a day cycle and the Minecraft car, and registers its show and
  /// commands.
  /// </summary>
  public static class Blocks2Part {
    // Says its name, makes the scene's calls, then destroys its object after destroyAfter (if set).
    public class Call : BlockPart.Said {
      /// <summary>
      /// Run after the name is recorded, so listeners see it already in Said.heard.
      /// </summary>
      public UnityEvent then = new UnityEvent();
      /// <summary>
      /// A negative value keeps the object. Zero or more destroys it after that many seconds.
      /// </summary>
      public float destroyAfter = -1;
      public override void onEvent() {
        base.onEvent();
        then.Invoke();
        if (destroyAfter >= 0) Destroy(gameObject, destroyAfter);
      }
    }

    /// <summary>
    /// Places a new T at a local position. If T is itself a Collider2D, GetComponent finds it and
    /// only its trigger flag is set; otherwise a BoxCollider2D is added.
    /// </summary>
    static T at<T>(GameObject p, string name, float x, float y, bool trigger = false) where T : Component {
      var c = add<T>(p, name);
      c.transform.localPosition = new Vector3(x, y, 0);
      (c.GetComponent<Collider2D>() ?? c.gameObject.AddComponent<BoxCollider2D>()).isTrigger = trigger;
      return c;
    }

    public static MinecraftCar car() {
      var root = Host.prefab("minecraft-car");
      var body = root.AddComponent<Rigidbody2D>();
      (body.gravityScale, body.drag, body.inertia) = (0, 0.5f, 5);
      at<BoxCollider2D>(root, "chassis", 0, 0).gameObject.layer = (int) Layers.Body;
      var pointer = Host.prefab("pointer").AddComponent<DirectionPointerBinding>();
      // The pointer's arrow gets a new material; show() reads its alpha per pointer.
      add<SpriteRenderer>(pointer.gameObject, "arrow").sharedMaterial = new Material();
      // Wheels sit at (±1, -0.5), the trigger floaters at y ±0.5 and the jump reference at y -1,
      // with a jump force of 500.
      return root.AddComponent<MinecraftCar>().set("_body", body).set("head", add<CircleCollider2D>(root, "car-head"))
        .set("_leftWheel", at<Rigidbody2D>(root, "wheel-left", -1, -0.5f)).set("_rightWheel", at<Rigidbody2D>(root, "wheel-right", 1, -0.5f))
        .set("_topFloaters", new[] { at<WaterFloatBoat>(root, "floater-top", 0, 0.5f, true) })
        .set("_bottomFloaters", new[] { at<WaterFloatBoat>(root, "floater-bottom", 0, -0.5f, true) })
        .set("references", new[] { at<CarJumpColliderReference>(root, "car-feet", 0, -1) }).set("jumpForce", 500f)
        .set("directionPointer", new DirectionPointerBinding.DirectionPointerBindingPrefab()
          .set("_prefab", pointer.set("pointerRenderers", pointer.GetComponentsInChildren<Renderer>())));
    }

    // A creature with a skeleton animated per state (idle, walking, die, hit), dying over 1 s.
    public static Creature creature(string name, Creature.CreatureType type) {
      var root = Host.prefab(name);
      var body = at<Rigidbody2D>(root, name + "-body", 0, 0);
      body.gravityScale = 0;
      // t is the agent type and i the next free slot in anims.
      var (t, i) = (typeof(SimpleStateAgent), 0);
      // Four slots, one per value of the private State enum.
      var anims = Array.CreateInstance(t.GetNestedType("StateAnimation", BindingFlags.NonPublic), 4);
      foreach (var s in Enum.GetValues(t.GetNestedType("State", BindingFlags.NonPublic)))
        anims.SetValue(Activator.CreateInstance(anims.GetType().GetElementType()).set("state", s).set("name", s.ToString().ToLower()).set("timeScale", 1f), i++);
      var agent = root.AddComponent<SimpleStateAgent>().set("body", body).set("spineAnimation", add<SkeletonAnimation>(root, name + "-skeleton"))
        .set("stateTime", new FRange(0.2f, 0.5f)).set("moveSpeed", 1f).set("stateAnimations", anims);
      // When the creature dies, this Call says the creature's object name, runs agent.die, then
      // destroys the object after 1 s.
      var dies = root.AddComponent<Call>().set("destroyAfter", 1f);
      dies.then.AddListener(agent.die);
      return root.AddComponent<Creature>().set("_type", type).set("_bodyTransform", body.transform).set("_dieEvt", new CodeEvent[] { dies });
    }

    /// <summary>
    /// A spawner runs in state runOn, keeps at most 2 creatures, uses a 1 s timer and a spawn
    /// distance of 30, and kills its creatures when kill, if given, is reached.
    /// </summary>
    static CreatureSpawner spawner(GameObject root, string name, Creature c, State runOn, Option<State> kill) =>
      add<CreatureSpawner>(root, name).set("_runOn", runOn).set("_killUponState", new DayCycle.DayCycleStateOption().set(kill))
        .set("creatures", new[] { c }).set("maxSpawnedCreatures", 2u).set("spawnTimer", 1f).set("distanceToSpawn", 30f);

    // Adds this part's pieces to the block world level, after BlockPart.levels().
    public static void levels() {
      // The prefab that BlockPart.levels() stored, so that call must come first.
      var root = MenuPart.main.worlds[0].data.levels[BlockPart.levelIndex];
      // Gem becomes a new kind drawn as '*', mined with a pickaxe in a short time.
      var gem = BlockPart.kind<Block, BlockTypeCraftable>("gem", '*', t => BlockPart.mineable(0.1f, t, 20, (MiningTools.MiningTool.Pickaxe, MiningTools.MiningTime.Short)));
      var collect = add<ItemsToCollect>(root, "collect").set("_onComplete", BlockPart.said(root, "all-collected"))
        .set("_list", new[] { 15, 17 }.Select(x => BlockPart.place(root, gem.blockType, x, 1).gameObject).ToArray());
      // Every water block in the level, inactive ones included, and the water prefab itself get a
      // trigger collider, so water spawned later from the prefab has one too.
      foreach (var w in root.GetComponentsInChildren<LiquidBlock>(true).Append(BlockPart.types["water"].baseBlock))
        w.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
      at<BoxCollider2D>(root, "floor", 6, -2);
      // The trigger at (22, -1) is tagged as the finish.
      at<BoxCollider2D>(root, "block-finish", 22, -1, true).tag = Tags.finish;

      var tut = child(root, "mining-tutorial");
      // Kept inactive until the "tutorial" command turns it on.
      tut.SetActive(false);
      // Substring(6) drops the "mined-" prefix, so "mined-stone" places a stone at (x, 1) and says
      // "mined-stone" when it is destroyed.
      TutorialBlocks.BlocksWithEvents mine(int x, string name) => new TutorialBlocks.BlocksWithEvents()
        .set("_blockInScene", BlockPart.place(root, BlockPart.types[name.Substring(6)], x, 1)).set("_onBlockDestroyed", BlockPart.said(tut, name));
      // A trigger at (x, 2) marks where to place; placing there says "{name}-taken".
      BlockPlacingTutorial.PlaceWithEvents spot(int x, string name) => new BlockPlacingTutorial.PlaceWithEvents()
        .set("_blockPlace", at<BoxCollider2D>(tut, name, x, 2, true).transform).set("_whenBlockPlaced", BlockPart.said(tut, name + "-taken"));
      var done = add<Call>(tut, "tutorial-done");
      var tutorial = tut.AddComponent<BlockMiningTutorial>().set("onTutorialComplete", new CodeEvent[] { done })
        .set("_tutorialBlocks", new TutorialBlocks().set("mineInOrder", true).set("_blocksWithEvents", new[] { mine(19, "mined-stone"), mine(20, "mined-wood") }))
        .set("_blockPlacing", new UnityOptionBlockPlacingTutorial().set(F.some(new BlockPlacingTutorial()
          .set("_beforePlacing", BlockPart.said(tut, "now-place")).set("_placesWithEvents", new[] { spot(19, "spot1"), spot(20, "spot2") }))));
      // Finishing says "tutorial-done" and then removes the tutorial.
      done.then.AddListener(tutorial.destroyTutorial);

      // First throws if no manager is named "dusk"; BlockPart.lights() adds it.
      var dusk = root.GetComponentsInChildren<FunTweenManager>().First(m => m.name == "dusk");
      dusk.gameObject.AddComponent<DayCycleTransitions>().set("_funTweenManager", dusk);
      var creeper = creature("creeper", Creature.CreatureType.Creeper);
      creeper.tag = Tags.Enemy;
      // A trigger at (8, 7) with a child gun that aims and shoots.
      var gun = child(at<BoxCollider2D>(root, "turret", 8, 7, true).gameObject, "turret-gun");
      var reset = gun.AddComponent<DOTweenAnimation>();
      (reset.animationType, reset.duration) = (DOTweenAnimationType.LocalRotate, 0.5f);
      // The Turret sits on the gun's parent, shoots from the gun's position every 0.5 s, and
      // clones the "bolt" prefab, which show() counts.
      gun.transform.parent.gameObject.AddComponent<Turret>().set("parent", gun.transform).set("shootTimer", 0.5f).set("onShotEvt", CodeEvent.empty)
        .set("projectile", Host.prefab("bolt")).set("shootPosition", gun.transform).set("resetPosition", reset);
      root.GetComponent<MinecraftLevel>().set("_car", car()).set("_miningTutorial", new UnityOptionBlockMiningTutorial().set(F.some(tutorial)))
        .set("_itemsToCollect", new MinecraftLevel.UnityOptionItemsToCollect().set(F.some(collect))).set("_dayCycleBindings", new DayCycleBindings()
          .set("_dayDuration", 10f).set("_nightDuration", 6f).set("_transitionDuration", 1f).set("_creatureSpawners", new[] {
            spawner(root, "day-spawner", creature("pig", Creature.CreatureType.Pig), State.Day, F.none<State>()),
            spawner(root, "night-spawner", creeper, State.Night, F.some(State.NightToDay))
          }));
    }

    static string v(Vector3 p) => $"({p.x:0.#},{p.y:0.#})";

    static void show() {
      // Prints only when the play screen's car is a MinecraftCar.
      foreach (var s in PlayScreen.instance) if (s.car is MinecraftCar c) {
        var dusk = Program.obj("dusk").GetComponent<FunTweenManager>().manager;
        var gun = Program.obj("turret-gun").transform.eulerAngles;
        Console.WriteLine($"  minecraft car velocity {v(c.body.velocity)} angle {c.body.rotation:0}, pointers:" + string.Concat(c.GetComponentsInChildren
          <DirectionPointerBinding>(true).Select(p => p.gameObject.activeSelf ? $" {v(p.transform.localPosition)}@{p.GetComponentInChildren<Renderer>().material.color.a:0.##}" : " off")) +
          $"\n  dusk tween {dusk.time:0.##}{(dusk.isPlaying ? dusk.forwards ? " forward" : " back" : "")}, turret y {gun.y:0} z {gun.z:0}, bolts " +
          UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "bolt(Clone)") + ", creatures:" + string.Concat(UnityEngine.Object
            .FindObjectsOfType<Creature>().Select(k => $" {k.name} {k.GetComponentInChildren<SkeletonAnimation>().AnimationName}")));
      }
    }

    public static void build() {
      Program.shows.Add(show);
      // Activates the tutorial object that levels() left inactive.
      Program.commands["tutorial"] = a => Program.obj("mining-tutorial").SetActive(true);
      Program.commands["jump"] = a => ((MinecraftCar) PlayScreen.carInstance.get).toggleJump();
      // Sets the car nearly upside down to try flipped behaviour.
      Program.commands["flip"] = a => PlayScreen.carInstance.get.body.rotation = 170;
      // Calls a public parameterless SimpleStateAgent method named by the first argument on the
      // object named by the second.
      Program.commands["agent"] = a => typeof(SimpleStateAgent).GetMethod(a[0]).Invoke(Program.obj(a[1]).GetComponent<SimpleStateAgent>(), null);
    }
  }
}
