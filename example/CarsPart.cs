// Desert levels: 1, 2 the dragon (automatrons, then standard layout), 3 the skateboard racing a rival (jump layout),
// 4, 5 the advanced car (firefighter, then automatron tank layout).
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Firefighters;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.PlayUI.Modules;
using Assets.Code.Transformers;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.Components;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.UI;
using static Example.FoundationPart;

namespace Example;

/// <summary>
/// Sets up world 1's first five levels. It builds cars and play UI layouts, places tagged obstacles
/// and a rival, and registers commands and a show for cars, sounds and hidden objects.
/// </summary>
public static class CarsPart {
  /// <summary>
  /// One car per desert level. Levels 1 and 2 share the dragon, and levels 4 and 5 share the tank.
  /// </summary>
  static BaseCar[] cars;
  /// <summary>
  /// Index 1 is null, so that level keeps the play UI it already has.
  /// </summary>
  static StandardPlayUI[] uis;

  /// <summary>
  /// The clip's name is what show() prints for heard and playing sounds.
  /// </summary>
  static SoundInfo sound(string name) => ScriptableObject.CreateInstance<SoundInfo>().set("clip", new AudioClip { name = name });
  static GameObject at(GameObject parent, string name, float x = 0, float y = 0, bool active = true) {
    var o = child(parent, name);
    o.transform.localPosition = new Vector3(x, y, 0);
    o.SetActive(active);
    return o;
  }
  static Rigidbody2D body(GameObject o, float drag = 0) {
    var b = o.AddComponent<Rigidbody2D>();
    (b.gravityScale, b.drag) = (0, drag);
    return b;
  }
  static void tagged(GameObject level, string name, string tag, float x) => at(level, name, x).AddComponent<BoxCollider2D>().tag = tag;
  /// <summary>
  /// Creates an instance of a private nested type of owner, then sets fields from name/value pairs.
  /// For example, ("shield", obj, "enableFromBulletLevel", 2u) sets two fields. An odd count runs
  /// past the array's end.
  /// </summary>
  static object item(Type owner, string type, params object[] fields) {
    var o = Activator.CreateInstance(owner.GetNestedType(type, BindingFlags.NonPublic));
    for (var i = 0; i < fields.Length; i += 2) o.set((string) fields[i], fields[i + 1]);
    return o;
  }
  static Array array(params object[] items) {
    // The element type comes from the first item, so a private nested type gets a typed array its
    // field accepts. An empty call throws on items[0].
    var a = Array.CreateInstance(items[0].GetType(), items.Length);
    items.CopyTo(a, 0);
    return a;
  }
  static T shot<T>(GameObject car, string name) where T : Component {
    var root = Host.prefab(name + "-shot");
    root.AddComponent<CircleCollider2D>().isTrigger = true;
    var g = add<T>(car, name).set("shotPosition", car.transform);
    // A CarProjectileBinding gets a plain CarProjectile; any other binding gets a
    // SeekingProjectile. Both fly without gravity from a trigger "{name}-shot" prefab.
    return g.set("projectilePrefab", typeof(T) == typeof(CarProjectileBinding) ? root.AddComponent<CarProjectile>().set("_body", body(root))
      : root.AddComponent<SeekingProjectile>().set("_body", body(root)));
  }
  static void automatron(GameObject car, string name) {
    shot<CarSeekingProjectileBinding>(car, "missile");
    // Transforming swaps the vehicle child for the robot child, which starts inactive.
    car.AddComponent<TransformingModule>().set("vehicleObjects", new[] { child(car, name + "-vehicle") })
      .set("transformedObjects", new[] { at(car, name + "-robot", active: false) });
  }

  // A car of kind T on root: body, chassis (Body layer), head, two wheels, named "{n}-...".
  public static T wheeled<T>(GameObject root, string n) where T : BaseCarWithWheels {
    add<BoxCollider2D>(root, n + "-chassis").gameObject.layer = (int) Layers.Body;
    Rigidbody2D wheel(string side, float x) {
      var w = at(root, $"{n}-wheel-{side}", x, -0.5f);
      // Each wheel gets its own physics material; show() prints the tank's left wheel friction
      // from it.
      w.AddComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D();
      return w.AddComponent<Rigidbody2D>();
    }
    // Body drag is 0.5, with wheels at x -1 and 1, both at y -0.5.
    return root.AddComponent<T>().set("_body", body(root, 0.5f)).set("head", add<CircleCollider2D>(root, n + "-head"))
      .set("_leftWheel", wheel("left", -1)).set("_rightWheel", wheel("right", 1));
  }

  static BaseCar dragon() {
    var d = Host.prefab("dragon");
    d.AddComponent<DragonShootPositionBinding>().shootPosition = d.transform;
    automatron(d, "dragon");
    // Shield i is hidden at first and enabled from bullet level i + 1, so shields 1 and 2 come in
    // at levels 2 and 3.
    object shield(int i) => item(typeof(DragonCar), "Shield", "shield", at(d, "shield" + i, active: false), "enableFromBulletLevel", (uint) i + 1);
    return d.AddComponent<DragonCar>().set("_body", body(d)).set("head", add<CircleCollider2D>(d, "dragon-head"))
      .set("prefireParticles", add<ParticleSystem>(d, "prefire")).set("projectiles", new[] { 1, 2, 3 }.Select(i => shot<CarProjectileBinding>(d, "fire" + i)).ToArray())
      .set("shields", array(shield(1), shield(2))).set("evtAfterFullUpgrade", BlockPart.said(d, "dragon-fully-upgraded"));
  }

  static BaseCar skateboard() {
    var s = Host.prefab("skateboard");
    // The right wheel is drawn by a piston sprite anchored at (1, -2).
    var piston = at(s, "sprite-right", 1, -0.5f).AddComponent<WheelPistonSprite>().set("anchor", at(s, "anchor", 1, -2).transform);
    SoundEffectPlayer once(string name) => add<SoundEffectPlayer>(s, name).set("sound", sound(name));
    ContinuousSoundPlayer loop(string name) {
      var a = add<AudioSource>(s, name);
      a.clip = sound(name).clip;
      // A looping source: an AudioSource with the clip, driven by a ContinuousSoundPlayer.
      return a.gameObject.AddComponent<ContinuousSoundPlayer>().set("source", a);
    }
    var car = wheeled<SkateboardCar>(s, "skate").set("railingTags", new[] { "rail-metal", "rail-wood" })
      .set("jumpSound", once("pop")).set("landSound", once("clack")).set("ridingSound", loop("roll"))
      .set("railSounds", array(item(typeof(SkateboardCar), "TagRailSound", "_railSound", loop("grind"), "_tag", "rail-metal")))
      .set("disableWhileFellDown", new[] { child(s, "skater") }).set("enableWhileInvulnerable", new[] { at(s, "blink", active: false) })
      .set("leftWheelSprite", at(s, "sprite-left", -1, -0.5f)).set("rightWheelSprite", piston.gameObject)
      .set("carAudio", add<CarAudioWithSick>(s, "skate-audio").set("onlyOnTouch", true).set("audioClip", sound("engine").clip)
        .set("sickAudio", sound("cough").clip).set("healSound", sound("heal")).set("gotSickSound", sound("sneeze")));
    // The state machine drives the skateboard; show() prints its state.
    s.AddComponent<SkateboardStateMachine>().set("car", car);
    return car;
  }

  static BaseCar tank() {
    var k = Host.prefab("tank");
    var tank = wheeled<AdvancedCar>(k, "tank").set("maxSpeed", 8f);
    foreach (var w in new[] { tank.leftWheel, tank.rightWheel }) {
      // Each wheel is hinged to the body with its motor on; show() prints the motor speeds.
      var j = w.gameObject.AddComponent<HingeJoint2D>();
      (j.connectedBody, j.useMotor) = (tank.body, true);
    }
    k.AddComponent<AdvancedCarBinding>().stats = new AdvancedCarBinding.Stats { acceleration = 40, maxSpeed = 120, tilt = 30, wheelsFriction = 0.9f };
    add<FirefighterCannon>(k, "cannon").set("water", add<ParticleSystem>(k, "water"));
    shot<CarProjectileBinding>(k, "shell");
    automatron(k, "tank");
    return tank;
  }

  static T ui<T>(string name, Func<GameObject, T, T> parts) where T : StandardPlayUI {
    var o = Host.prefab(name);
    // Every layout has forward and backward children; parts then adds the layout's own modules.
    return parts(o, o.AddComponent<T>().set("forward", child(o, "forward")).set("backward", child(o, "backward")));
  }
  static AutomatronPlayUIModule transformer(GameObject ui) => add<AutomatronPlayUIModule>(ui, "automatron").set("transformButton", child(ui, "transform-button"));
  static StandardPlayUI[] layouts() => new StandardPlayUI[] {
    ui<AutomatronsPlayUI>("automatrons-ui", (o, ui) => ui.set("automatronPlayUiModule", transformer(o))), null,
    ui<JumpPlayUI>("jump-ui", (o, ui) => ui.set("jump", add<UIClickForwarder>(o, "jump-button")).set("jumpSound", sound("hop"))
      .set("jumpForce", 6f).set("jumpCooldown", 0.5f).set("jumpParticles", new[] { add<ParticleSystem>(o, "jump-dust") }).set("requireFirstPlace", true)
      .set("finishCounter", add<FinishPlaceCounter>(o, "finish-place").set("place", add<Text>(o, "place")))),
    ui<FirefighterPlayUI>("firefighter-ui", (o, ui) => ui.set("mokeySpawnOffset", Vector3.up).set("monkeys", new[] { Host.prefab("monkey") })
      .set("monkeyOn", new UnityEngine.Events.UnityEvent()).set("monkeyOff", new UnityEngine.Events.UnityEvent())
      .set("monkey", add<UIClickForwarder>(o, "monkey-button")).set("water", add<UIClickForwarder>(o, "water-button"))),
    ui<AutomatronTankPlayUI>("tank-ui", (o, ui) => ui.set("_automatronPlayUiModule", transformer(o))
      .set("_tankPlayUiModule", add<TankPlayUIModule>(o, "tank").set("_fireButton", child(o, "fire-button"))))
  };

  // Puts the cars and layouts, and what they meet, on the desert levels the play part made.
  public static void levels() {
    var w = MenuPart.main.worlds[1].data.levels;
    for (var i = 0; i < 5; i++) {
      // Level index 2, the skateboard race, starts with 0 hp; the others start with 3.
      var level = w[i].GetComponent<Level>().set("_car", cars[i]).set("_startingHp", i == 2 ? 0u : 3u);
      // Unity's bool conversion skips the null slot, so that level's existing play UI stays.
      if (uis[i]) level.set("_playUI", uis[i]);
    }
    tagged(w[0], "enemy", Tags.Enemy, 6);
    tagged(w[2], "rail-metal", "rail-metal", 3);
    tagged(w[2], "rail-wood", "rail-wood", 6);
    tagged(w[2], "cone", Tags.skateboard_obstacle, 9);
    var rival = child(w[2], "rival");
    // The rival is a plain Car driven by auto play on the skateboard level.
    rival.AddComponent<CarAutoPlay>().set("car", wheeled<Car>(rival, "rival"));
    tagged(w[3], "fire", Tags.fire, 12);
    tagged(w[4], "enemy", Tags.Enemy, 7);
  }

  /// <summary>
  /// Includes inactive children and drops entries where f returns null.
  /// </summary>
  static string list<T>(Component c, Func<T, object> f) => string.Join(" ", c.GetComponentsInChildren<T>(true).Select(f).Where(x => x != null));
  static string hidden(Transform t) => t.gameObject.activeSelf ? null : t.name;

  /// <summary>
  /// How many one-shot sounds show() has already printed, so each show lists only new ones.
  /// </summary>
  static int heard;
  static void show() {
    var place = Host.find("place")?.GetComponent<Text>().text;
    var sounds = string.Join(" ", SoundInfo.source.oneShots.Skip(heard).Select(c => c.name));
    if (!string.IsNullOrEmpty(place)) Console.WriteLine($"  finish place {place}");
    heard = SoundInfo.source.oneShots.Count;
    // Passes a SkateboardCar or any car that is not a Car.
    foreach (var s in PlayScreen.instance.filter(p => p.car is SkateboardCar || !(p.car is Car))) {
      var c = s.car;
      var a = c as AdvancedCar;
      // The dragon's weapon is read from PlayerPrefs, defaulting to "0".
      Console.WriteLine($"  {c.name} velocity {c.body.velocity} angle {c.body.rotation:0}{(c is DragonCar ? " weapon " + PlayerPrefs.GetString("currentProjectileIndex", "0") : "")}" +
        $" {c.GetComponent<SkateboardStateMachine>()?.state}{(c.GetComponent<TransformingModule>() is TransformingModule t ? " transformed " + t.transformed.value : "")}" +
        $"{(c.GetComponentInChildren<FirefighterCannon>() is FirefighterCannon f ? " spraying " + f.spraying : "")}" +
        (a ? $" motors {list<HingeJoint2D>(a, j => j.useMotor ? j.motor.motorSpeed : "off")} friction {a.leftWheel.GetComponent<Collider2D>().sharedMaterial.friction} perfect run {a.perfectRun.value}" : ""));
      // Each CarAudio is shown by the pitch and volume of its last AudioSource.
      Console.WriteLine($"  heard {sounds} | playing {list<AudioSource>(s.level, x => x.isPlaying ? x.clip.name : null)} {list<CarAudio>(c, x => { var e = x.GetComponents<AudioSource>().Last(); return $"(pitch {e.pitch:0.00} volume {e.volume:0.00})"; })}" +
        $" | hidden {list<Transform>(s.level, hidden)} {list<Transform>(s.playUI, hidden)} | {string.Join(" ", UnityEngine.Object.FindObjectsOfType<Transform>()
          .Where(t => t.name.EndsWith("shot(Clone)") || t.name == "monkey(Clone)").GroupBy(t => t.name).Select(g => $"{g.Count()} {g.Key}"))}");
      foreach (var w in c.GetComponentsInChildren<WheelSprite>()) Console.WriteLine($"  {w.name} at {w.transform.localPosition} turned {w.transform.localEulerAngles.z:0}");
    }
  }

  public static void build() {
    // Resets the one-shot counter so a new run prints from the start.
    heard = 0;
    cars = new[] { dragon(), null, skateboard(), tank(), null };
    (cars[1], cars[4]) = (cars[0], cars[3]);
    uis = layouts();
    Program.shows.Add(show);
    BaseCar car() => PlayScreen.carInstance.get;
    float n(string a) => float.Parse(a);
    // Goes back screen by screen until back() returns false.
    Program.commands["home"] = a => { while (MenuPart.main.screens.back()) {} };
    // "up" upgrades the dragon; any other argument downgrades it.
    Program.commands["dragon"] = a => { if (a[0] == "up") ((DragonCar) car()).upgradeDragon(); else ((DragonCar) car()).downgradeDragon(); };
    Program.commands["sick"] = a => car().materialChanged = a[0] == "on";
    Program.commands["speed"] = a => car().body.velocity = new Vector2(n(a[0]), n(a[1]));
    Program.commands["move"] = a => Program.obj(a[0]).transform.localPosition = new Vector3(n(a[1]), n(a[2]), 0);
  }
}
