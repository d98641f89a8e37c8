// The play session: the play screen with its camera, and the worlds' levels, each played with a plain car and the
// standard play UI; every world's first level also holds code events and asset swappers.
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.events;
using Assets.Code.Models;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Spine;
using Assets.MiniScripts.CodeEvents;
using Assets.MiniScripts.Util;
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using Code.AssetSwappers;
using Spine.Unity;
using unity_setting_handles;
using UnityEngine;
using static Example.FoundationPart;

namespace Example {
  /// <summary>
  /// build creates every shared piece once (camera binding, car, play UI, level look) and wires
  /// them into all worlds' levels; show and completed only print state, and the "spine" command
  /// raises a Spine event by hand.
  /// </summary>
  public static class PlayPart {
    /// <summary>
    /// Set by build; show reads its game camera, and show is registered only by build, so it never
    /// runs before this is set.
    /// </summary>
    public static PlayScreenBinding binding;

    /// <summary>
    /// Looks a type up by full name in the assembly that holds Level, for types not usable by name
    /// here; a name that is not found gives null, and the reflection calls that follow would then
    /// throw.
    /// </summary>
    static Type internalType(string name) => typeof(Level).Assembly.GetType(name);
    /// <summary>
    /// Parses the member name case-sensitively, so "GreaterThan" must match the enum exactly; an
    /// unknown name throws.
    /// </summary>
    static object enumValue(Type type, string name) => Enum.Parse(type, name);
    /// <summary>
    /// T goes on the same object as the trigger collider, so that object receives the collider's
    /// trigger callbacks; the caller gets T back, not the collider.
    /// </summary>
    static T trigger<T>(GameObject parent, string name) where T : Component {
      var c = add<BoxCollider2D>(parent, name);
      c.isTrigger = true;
      return c.gameObject.AddComponent<T>();
    }

    // The plain car: a body with its chassis (on the Body layer) and head colliders, and two wheels.
    public static Car car() {
      var root = Host.prefab("car");
      var body = root.AddComponent<Rigidbody2D>();
      // With gravity off, the body moves only by the push along its heading, the wheels it is
      // joined to and its drag.
      body.gravityScale = 0;
      body.drag = 0.5f;
      // The chassis sits on the Body layer, the same layer codeEvents builds its trigger masks
      // from, so those triggers count the chassis.
      add<BoxCollider2D>(root, "chassis").gameObject.layer = (int) Layers.Body;
      // Each wheel sits half a unit below the root, at x -1 or 1, with a circle collider;
      // BaseCarWithWheels calls IsTouchingLayers on these bodies to decide wheelsInAir.
      Rigidbody2D wheel(string name, float x) {
        var w = add<Rigidbody2D>(root, name);
        w.transform.localPosition = new Vector3(x, -0.5f, 0);
        w.gameObject.AddComponent<CircleCollider2D>();
        return w;
      }
      // The field names must match those declared on BaseCar and BaseCarWithWheels, or set throws;
      // giving head a collider makes its contacts count as head hits.
      return root.AddComponent<Car>().set("_body", body).set("head", add<CircleCollider2D>(root, "car-head"))
        .set("_leftWheel", wheel("wheel-left", -1)).set("_rightWheel", wheel("wheel-right", 1));
    }

    public static StandardPlayUI playUI() {
      var root = Host.prefab("play-ui");
      // The forward and backward children go into StandardPlayUI fields of those names; set throws
      // if either is missing.
      return root.AddComponent<StandardPlayUI>().set("forward", child(root, "forward")).set("backward", child(root, "backward"));
    }

    // The look the asset swappers pick from: two rocks, a tree, a terrain material, a splash; no signs.
    public static WorldBindingLevelPart levelPart() {
      var part = ScriptableObject.CreateInstance<WorldBindingLevelPart>();
      // Swappers of type "rock" pick from these two sprites, and show prints the picked one's
      // name.
      part.assetSwapSprites["rock"] = new WorldBindingLevelPart.SpriteArray { array = new[] { sprite("rock-grey"), sprite("rock-red") } };
      // "sign" maps to an empty array, while "palm", which codeEvents also uses, has no entry at
      // all.
      part.assetSwapSprites["sign"] = new WorldBindingLevelPart.SpriteArray { array = new Sprite[0] };
      part.assetSwapPrefabs["tree"] = new WorldBindingLevelPart.PrefabArray { array = new[] { Host.prefab("pine") } };
      // The terrain material and the sound are made in memory and named so that show can print
      // which one was swapped in.
      var dirt = ScriptableObject.CreateInstance<Ferr2DT_TerrainMaterial>();
      dirt.name = "dirt";
      part.assetSwapFerrMat["ground"] = new WorldBindingLevelPart.Ferr2DMatArray { array = new[] { dirt } };
      var splash = ScriptableObject.CreateInstance<SoundInfo>();
      splash.clip = new AudioClip { name = "splash" };
      part.assetSwapSoundInfo["water"] = new WorldBindingLevelPart.SoundInfoArray { array = new[] { splash } };
      return part;
    }

    // A level on root: a track, the finish gate 40 ahead of where the car starts, stars for a win
    // within 10 and 5 seconds, 50 coins a win.
    public static Level level(GameObject root, Car car, StandardPlayUI ui, WorldBindingLevelPart part, uint hp = 0) {
      add<BoxCollider2D>(root, "track");
      var finish = add<BoxCollider2D>(root, "finish-gate");
      // The finish is a trigger tagged Tags.finish; CarAutoPlay stops a rival car when its body
      // enters a collider with this tag.
      finish.isTrigger = true;
      finish.tag = Tags.finish;
      finish.transform.position = new Vector3(40, 0, 0);
      // _startingHp stays 0 unless build passes 2, which it does for each world's second level.
      return root.AddComponent<Level>().set("_car", car).set("_carSpawn", child(root, "spawn").transform).set("_playUI", ui)
        .set("_startingHp", hp).set("_starTimes", new[] { 10f, 5f })
        .set("_coinsReward", new Level.CoinsRewardOptions { coinsOnWin = 50 }).set("_worldBindingLp", part);
    }

    /// <summary>
    /// The event type is looked up by name and added to a new child with a one-second duration; the
    /// cast throws unless that type is a CodeEvent.
    /// </summary>
    static CodeEvent moveCameraOffset(GameObject parent, string name, Vector3 offset) =>
      (CodeEvent) child(parent, name).AddComponent(internalType("Assets.MiniScripts.CodeEvents.MoveCameraOffsetOverTime"))
        .set("offset", offset).set("duration", 1f);

    // Leaving "lookout" chases the camera to the tower, leaving "lookout-end" brings it back (each once, for the Body
    // layer). Each exit of "checkpoint" counts on "counter", whose count of 2 pulls the camera back. The flag's Spine
    // event "wave", once the level was lost before, brings the camera near. Then the asset swappers.
    public static void codeEvents(GameObject root) {
      var tower = child(root, "tower");
      // This world position is the chase target used by the lookout trigger.
      tower.transform.position = new Vector3(20, 8, 0);
      // A mask with only the Body layer's bit set, matching the chassis layer from car().
      var body = (LayerMask) (1 << (int) Layers.Body);
      trigger<UnityEventOnTriggerExitLayer>(root, "lookout").set("layerMask", body)
        .set("codeEvents", new CodeEvent[] { child(root, "chase").AddComponent<CameraChaseEvent>().set("transformToChase", tower.transform).set("duration", 0.2f) });
      trigger<UnityEventOnTriggerExitLayer>(root, "lookout-end").set("layerMask", body)
        .set("codeEvents", new CodeEvent[] { child(root, "reset").AddComponent<CameraResetChaseEvent>().set("duration", 0.5f) });

      var numericType = internalType("Assets.MiniScripts.Util.NumericEvent");
      // OnNumber is non-public, so its array comes from Array.CreateInstance and its instance from
      // Activator.CreateInstance with nonPublic true; the array's element type then matches the
      // onNumberEvents field.
      var entryType = numericType.GetNestedType("OnNumber", BindingFlags.NonPublic);
      var entries = Array.CreateInstance(entryType, 1);
      // set returns the same instance, so the configured entry goes straight into slot 0.
      entries.SetValue(Activator.CreateInstance(entryType, true).set("number", 2)
        .set("codeEvents", new[] { moveCameraOffset(root, "zoom-out", new Vector3(0, 4, -20)) }), 0);
      child(root, "counter").AddComponent(numericType).set("onNumberEvents", entries);
      var counted = new UnityEngine.Events.UnityEvent();
      // The scene's call on the live counter (Unity points a serialized call at the instance).
      counted.AddListener(() => numericType.GetMethod("addNumber").Invoke(Program.obj("counter").GetComponent(numericType), new object[] { 1 }));
      // onlyOnce is false here, so every exit of the Body layer adds to the count.
      trigger<UnityEventOnTriggerExitLayer>(root, "checkpoint").set("layerMask", body).set("onlyOnce", false).set("unityEvent", counted);

      // Both enum values are resolved by name at run time: NumberToCompare through internalType,
      // and the operator's enum through the FieldType of the private _operator field.
      var filter = child(root, "after-loss").AddComponent<CodeEventFilter>()
        .set("_numberToCompare", enumValue(internalType("Assets.Code.events.NumberToCompare"), "TimesPlayerLostThisLevel"))
        .set("_operator", enumValue(typeof(CodeEventFilter).GetField("_operator", BindingFlags.NonPublic | BindingFlags.Instance).FieldType, "GreaterThan"))
        .set("_events", new[] { moveCameraOffset(root, "zoom-in", new Vector3(0, 1, -6)) });
      var flag = child(root, "flag");
      // The "spine" command reads the SkeletonAnimation on this object to raise events by hand.
      flag.AddComponent<SkeletonAnimation>();
      // The filter is reachable only through this Spine event, as its only code event.
      flag.AddComponent<SpineEvents>().set("spineEventName", "wave").set("codeEvents", new CodeEvent[] { filter });

      // The swap types line up with levelPart's keys: rock, sign (an empty array), tree, ground
      // and water; palm has no key.
      add<SpriteRenderer>(root, "rock").gameObject.AddComponent<SpriteSwap>().set("type", "rock");
      add<SpriteRenderer>(root, "sign").gameObject.AddComponent<SpriteSwap>().set("type", "sign");
      add<SpriteRenderer>(root, "palm").gameObject.AddComponent<SpriteSwap>().set("type", "palm");
      child(root, "trees").AddComponent<PrefabSwap>().set("type", "tree");
      child(root, "terrain").AddComponent<FerrMatSwap>().set("type", "ground");
      trigger<SoundOnTriggerSwapped>(root, "pond").set("type", "water");
    }

    /// <summary>
    /// Prints each component with at most one decimal, e.g. (1.26, 0, -20) gives "(1.3, 0, -20)".
    /// </summary>
    static string f(Vector3 v) => $"({v.x:0.#}, {v.y:0.#}, {v.z:0.#})";

    /// <summary>
    /// Prints one block for each item PlayScreen.instance yields, and nothing when it yields none.
    /// </summary>
    static void show() {
      foreach (var s in PlayScreen.instance) {
        var car = s.car;
        // "in the air" appears only for wheeled cars whose wheels touch nothing; health prints "-"
        // when the car has no health.
        Console.WriteLine($"  play: {s.playState.value}, car at {f(car.body.position)} speed {car.body.velocity.magnitude:0.0}" +
          $"{(car is BaseCarWithWheels w && w.wheelsInAir.value ? " in the air" : "")}, health {car.healthOpt.fold("-", hp => hp.currentHealth.value.ToString())}," +
          $" camera {f(binding.gameCamera.transform.position)} ({s.chase.state})");
        // The second line is printed only when a rock object with a sprite is found; it lists the
        // trees' child names, the terrain material's name and the names of played one-shot sounds.
        var rock = Host.find("rock")?.GetComponent<SpriteRenderer>().sprite;
        if (rock) Console.WriteLine($"  rock {rock.name}, trees: {string.Join(" ", Program.obj("trees").transform.Cast<Transform>().Select(t => t.name))}," +
          $" terrain {Program.obj("terrain").GetComponent<Ferr2DT_PathTerrain>().TerrainMaterial.name}, sounds {string.Join(" ", SoundInfo.source.oneShots.Select(c => c.name))}");
      }
    }

    static void completed(LevelCompletedNormalData d) {
      var c = d.commonData;
      // Coins come from PlayScreen.coins for this completion data.
      Console.WriteLine($"  level {(c.levelWon ? "won" : "lost")} in {c.time:0.00} s, {c.distance:0.#} far, {d.achievementStars} stars," +
        $" +{PlayScreen.coins(d)} coins, finished {c.finishedTimes.value} times");
    }

    public static void build() {
      var main = MenuPart.main;
      var play = new GameObject("play");
      binding = play.AddComponent<PlayScreenBinding>();
      binding.gameCamera = add<Camera>(play, "game-camera");
      play.SetActive(false);
      main.playScreen = binding;
      // One car, play UI and level look are shared by every level of every world.
      var car = PlayPart.car();
      var ui = playUI();
      var part = levelPart();
      // Starting health is 2 only at index 1 and 0 elsewhere, and code events go only into index
      // 0; e.g. a world of three levels gets hp 0, 2, 0, with events only in the first.
      foreach (var world in main.worlds)
        for (var i = 0; i < world.data.levels.Length; i++) {
          level(world.data.levels[i], car, ui, part, i == 1 ? 2u : 0u);
          if (i == 0) codeEvents(world.data.levels[i]);
        }
      // Each time the active screen becomes a PlayScreen, completed is subscribed again, tied to
      // that level's object.
      main.screens.sc.active.subscribe(main.gameObject, screen => {
        if (screen is PlayScreen s) s.completed.subscribe(s.level.gameObject, completed);
      });
      Program.shows.Add(show);
      // Takes the object name, then the event name, and raises that event on the object's Spine
      // animation state.
      Program.commands["spine"] = a => Program.obj(a[0]).GetComponent<SkeletonAnimation>().state.raise(a[1]);
      // These run after the loop above has set up every world's levels.
      CarsPart.levels();
      BlockPart.levels();
      Blocks2Part.levels();
    }
  }
}
