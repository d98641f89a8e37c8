/*
 * Integration tests for the cars of the desert world's levels: play() clears prefs, builds the
 * game and starts a level, and again() starts another level in the same session the way level
 * select does. Each test drives a car with host steps, button presses, collisions and triggers,
 * then checks physics bodies, shown objects, audio sources, one-shot sounds, saved prefs and log
 * messages. Because again() can start the next level or the same one again, the tests can check
 * what carries over between levels and what is reset.
 */
using System.Linq;
using Assets.Code;
using Assets.Code.Cars;
using Assets.Code.Models;
using Assets.Code.Screens.PlayScreen;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.Logger;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;
using static Example.Program;

namespace Game.Tests {
  public class CarTests {
    // Starts the game, then the desert world's level (from 1) as its level select starts it.
    static PlayScreen play(int level) {
      PlayerPrefs.DeleteAll();
      build();
      return again(level);
    }
    static PlayScreen again(int level) {
      // Level numbers here count from 1 while LevelId counts from 0, so again(3) starts LevelId(2)
      // of world index 1.
      MenuPart.main.screens.startLevel(MenuPart.main.worlds[1], new LevelId(level - 1));
      return PlayScreen.instance.get;
    }
    /// <summary>
    /// The contact normal points up, so a touch means the first object is resting on the second.
    /// </summary>
    static void touch(string a, string b) => Host.collide(obj(a), obj(b), Vector2.up);
    static int count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    static bool playing(string name) => obj(name).GetComponent<AudioSource>().isPlaying;
    static bool shown(string name) => obj(name).activeInHierarchy;
    /// <summary>
    /// Looks for a clip by name among the one-shots the sound source has recorded.
    /// </summary>
    static bool played(string clip) => SoundInfo.source.oneShots.Any(c => c.name == clip);

    [Fact]
    public void dragonFliesFiresOnCooldownAndUpgradesShieldsBeforeWeapons() {
      var dragon = (DragonCar) play(1).car;
      var body = dragon.body;
      Host.step(2);
      // The first shot appears within two steps. Its recoil slows the dragon, which then speeds up
      // again by more than 0.9 over 12 steps without firing.
      Assert.Equal(1, count("fire1-shot(Clone)"));
      var pushedBack = body.velocity.x;
      Host.step(12);
      Assert.Equal(1, count("fire1-shot(Clone)"));
      Assert.True(body.velocity.x > pushedBack + 0.9f);
      // Near the minimum speed the cooldown is about the projectile's own 0.5 s.
      Host.step(12);
      Assert.Equal(1, count("fire1-shot(Clone)"));
      Host.step(1);
      // The second shot comes 27 steps after the level starts.
      Assert.Equal(2, count("fire1-shot(Clone)"));
      // Holding forward for 25 steps raises the vertical speed above 19. Backward sets it to -15
      // in one step.
      Host.down(obj("forward"));
      Host.step(25);
      Assert.True(body.velocity.y > 19);
      Host.up(obj("forward"));
      Host.down(obj("backward"));
      Host.step(1);
      Assert.Equal(-15, body.velocity.y, 3);

      // Upgrades show shield1 first, then shield2. The third upgrade says dragon-fully-upgraded
      // once.
      dragon.upgradeDragon();
      Assert.True(shown("shield1") && !shown("shield2"));
      dragon.upgradeDragon();
      Assert.True(shown("shield2"));
      dragon.upgradeDragon();
      Assert.Single(BlockPart.Said.heard, "dragon-fully-upgraded");
      // Each downgrade lowers the saved projectile index, first to 2 and then to 1. The first one
      // hides shield2, and shield1 stays through both.
      dragon.downgradeDragon();
      Assert.True(shown("shield1") && !shown("shield2"));
      Assert.Equal("2", PlayerPrefs.GetString("currentProjectileIndex"));
      dragon.downgradeDragon();
      Assert.True(shown("shield1"));
      Assert.Equal("1", PlayerPrefs.GetString("currentProjectileIndex"));
      Host.step(15);
      // At projectile index 1 the dragon fires fire2 shots.
      Assert.Equal(1, count("fire2-shot(Clone)"));
    }

    [Fact]
    public void healthAndWeaponCarryOverOnlyIntoTheNextLevel() {
      var s = play(1);
      Host.step();
      ((DragonCar) s.car).upgradeDragon();
      // The head hits the track from above before the finish, and the next level starts with
      // health 2 and the upgraded projectile index 1. Replaying level 1 instead resets them to 3
      // and 0.
      Host.collide(obj("dragon-head"), obj("track"), Vector2.down);
      Host.trigger(obj("dragon-head"), obj("finish-gate"));
      Host.step();
      Assert.Equal(2u, again(2).car.healthOpt.get.currentHealth.value);
      Assert.Equal("1", PlayerPrefs.GetString("currentProjectileIndex"));
      Assert.Equal(3u, again(1).car.healthOpt.get.currentHealth.value);
      Assert.Equal("0", PlayerPrefs.GetString("currentProjectileIndex"));
    }

    [Fact]
    public void skateboardHoldsItsTiltAndPlaysTheRailsSoundThenStopsItLater() {
      var body = play(3).car.body;
      // At a 60-degree tilt the board gets negative angular velocity, and at 300 degrees positive,
      // turning it back toward level.
      body.rotation = 60;
      Host.step();
      Assert.True(body.angularVelocity < 0);
      body.angularVelocity = 0;
      body.rotation = 300;
      Host.step();
      Assert.True(body.angularVelocity > 0);
      body.angularVelocity = 0;
      body.rotation = 0;
      Host.step(5);
      // Wood starts the roll sound. After the wheel leaves the rail the sound still plays 4 steps
      // later and has stopped by 6.
      touch("skate-wheel-left", "rail-wood");
      Host.step(2);
      Assert.True(playing("roll"));
      Host.collideExit(obj("skate-wheel-left"), obj("rail-wood"));
      Host.step(4);
      Assert.True(playing("roll"));
      Host.step(2);
      Assert.False(playing("roll"));
      // Metal plays grind instead of roll and fires a clack one-shot.
      touch("skate-wheel-left", "rail-metal");
      Host.step(2);
      Assert.True(playing("grind") && !playing("roll"));
      Assert.True(played("clack"));
      Host.collideExit(obj("skate-wheel-left"), obj("rail-metal"));
      Host.step(2);
      // Coming back onto metal after 2 steps off keeps grind playing.
      touch("skate-wheel-left", "rail-metal");
      Host.step(10);
      Assert.True(playing("grind"));
      Host.collideExit(obj("skate-wheel-left"), obj("rail-metal"));
      // Leaving the rail while moving upward at 5 plays pop.
      body.velocity = new Vector2(0, 5);
      Host.step(2);
      Assert.True(played("pop"));
    }

    [Fact]
    public void anObstacleKnocksTheSkateboardDownThenItIsInvulnerableAndTheFinishPausesItsSound() {
      var s = play(3);
      touch("skate-wheel-left", "track");
      s.car.body.velocity = new Vector2(3, 0);
      Host.step(2);
      Assert.True(playing("roll"));
      // The cone knocks the skater off. About 75 steps later the skater is back and blinking, and
      // a cone hit during the blink does not knock it off again.
      Host.trigger(obj("skate-chassis"), obj("cone"));
      Host.step(2);
      Assert.False(shown("skater"));
      Host.step(75);
      Assert.True(shown("skater") && shown("blink"));
      Host.trigger(obj("skate-chassis"), obj("cone"));
      Host.step(2);
      Assert.True(shown("skater"));
      Host.step(100);
      Assert.False(shown("blink"));
      // The finish stops the roll sound at once, without waiting for a step.
      Host.trigger(obj("skate-chassis"), obj("finish-gate"));
      Assert.False(playing("roll"));
    }

    [Fact]
    public void advancedCarHoldsItsWheelsThenDrivesItsMotorsByItsStatsUpToTopSpeed() {
      var tank = (AdvancedCar) play(5).car;
      var joints = tank.GetComponentsInChildren<HingeJoint2D>();
      Host.step();
      // Before any input the motors are on at speed 0 with torque 40, which holds the wheels.
      // Forward sets the motor speed to 1500.
      Assert.All(joints, j => Assert.True(j.useMotor && j.motor.motorSpeed == 0 && j.motor.maxMotorTorque == 40));
      Assert.Equal(0.9f, tank.leftWheel.GetComponent<Collider2D>().sharedMaterial.friction);
      Host.down(obj("forward"));
      Host.step();
      Assert.All(joints, j => Assert.True(j.useMotor && j.motor.motorSpeed == 1500));
      // Moving backward at 9 keeps the motor on. Moving forward at 9 turns it off because top
      // speed is reached.
      tank.body.velocity = new Vector2(-9, 0);
      Host.step();
      Assert.True(joints[0].useMotor);
      tank.body.velocity = new Vector2(9, 0);
      Host.step();
      Assert.False(joints[0].useMotor);
      // After the finish, a head hit still leaves perfectRun true. In a fresh attempt of the same
      // level the same hit clears it.
      Host.trigger(obj("tank-chassis"), obj("finish-gate"));
      Host.collide(obj("tank-head"), obj("track"), Vector2.down);
      Assert.True(tank.perfectRun.value);
      Host.step();
      tank = (AdvancedCar) again(5).car;
      Host.collide(obj("tank-head"), obj("track"), Vector2.down);
      Assert.False(tank.perfectRun.value);
    }

    [Fact]
    public void anotherCarBindingLeavesTheAdvancedCarsDefaults() {
      PlayerPrefs.DeleteAll();
      build();
      // Sets a car with a plain CarBinding as level 4's car. Its wheel force stays 20, and a log
      // message asks for an AdvancedCarBinding.
      var other = CarsPart.wheeled<AdvancedCar>(Host.prefab("other"), "other");
      other.gameObject.AddComponent<CarBinding>();
      MenuPart.main.worlds[1].data.levels[3].GetComponent<Level>().set("_car", other);
      Assert.Equal(20, ((AdvancedCar) again(4).car).wheelForce);
      Assert.Contains(((Log.DefaultLog) Log.d).messages, m => m.message.Contains("should be AdvancedCarBinding"));
    }

    [Fact]
    public void carAudioPitchesBySpeedFadesWithTouchAndSwapsWhenSick() {
      var s = play(3);
      var audio = obj("skate-audio").GetComponent<AudioSource>();
      s.car.body.velocity = new Vector2(10, 0);
      Host.down(obj("forward"));
      Host.step();
      // Pitch is 0.8 plus 0.05 per unit of speed; at speed 10 that gives 1.3.
      Assert.Equal(0.8f + s.car.body.velocity.magnitude * 0.05f, audio.pitch, 2);
      // After 20 steps without wheel contact the volume has faded below 0.8, and 5 steps of
      // contact raise it again.
      Host.step(20);
      Assert.True(audio.volume < 0.8f);
      var faded = audio.volume;
      touch("skate-wheel-left", "track");
      Host.step(5);
      Assert.True(audio.volume > faded);
      // While materialChanged is set, the clip becomes cough at full volume and a sneeze plays.
      // Clearing it brings back engine and plays heal.
      s.car.materialChanged = true;
      Host.step();
      Assert.Equal(("cough", 1f), (audio.clip.name, audio.volume));
      Assert.True(played("sneeze"));
      s.car.materialChanged = false;
      Host.step();
      Assert.Equal("engine", audio.clip.name);
      Assert.True(played("heal"));
      // Turning sounds off mutes the source to 0. The setting is turned back on at the end so it
      // does not stay off.
      AudioSettings.soundsEnabled.value = false;
      Host.step();
      Assert.Equal(0, audio.volume);
      AudioSettings.soundsEnabled.value = true;
    }

    [Fact]
    public void wheelSpritesStayUntilDrivingThenFollowTheWheelsThePistonAlongItsAxis() {
      play(3);
      // Before any input the left sprite sits at (-1, -0.5), not at the wheel's position, yet it
      // takes the wheel's 90-degree turn.
      obj("skate-wheel-left").transform.localPosition = new Vector3(-1, -0.8f, 0);
      obj("skate-wheel-right").transform.localPosition = new Vector3(1.3f, -0.8f, 0);
      obj("skate-wheel-left").transform.localRotation = Quaternion.Euler(0, 0, 90);
      Host.step();
      Assert.Equal(new Vector3(-1, -0.5f, 0), obj("sprite-left").transform.localPosition);
      Assert.Equal(90, obj("sprite-left").transform.localEulerAngles.z, 1);
      // Once driving, the left sprite follows its wheel. The right one follows along its axis
      // only, so its x stays 1 while its y matches the wheel.
      Host.down(obj("forward"));
      Host.step();
      Assert.True(Vector3.Distance(new Vector3(-1, -0.8f, 0), obj("sprite-left").transform.localPosition) < 0.01f);
      Assert.True(Vector3.Distance(new Vector3(1, -0.8f, 0), obj("sprite-right").transform.localPosition) < 0.01f);
    }

    [Fact]
    public void jumpOnlyOnTheGroundAfterItsCooldownAndTheFinishPlaceCountsRivalsFirst() {
      var s = play(3);
      var dust = obj("jump-dust").GetComponent<ParticleSystem>();
      // A press in the air plays no dust. On the ground a press plays dust and sets the vertical
      // speed to 6.
      Host.down(obj("jump-button"));
      Assert.Equal(0, dust.plays);
      touch("skate-wheel-left", "track");
      Host.step();
      Host.up(obj("jump-button"));
      Host.down(obj("jump-button"));
      Assert.Equal((1, 6f), (dust.plays, s.car.body.velocity.y));
      // An immediate second press is refused, and a press 25 steps later works.
      Host.up(obj("jump-button"));
      Host.down(obj("jump-button"));
      Assert.Equal(1, dust.plays);
      Host.step(25);
      Host.up(obj("jump-button"));
      Host.down(obj("jump-button"));
      Assert.Equal(2, dust.plays);

      // With the rival across first, the player is shown in place 2 and the level is not marked
      // completed. On a replay with no rival ahead, place 1 completes LevelId(2).
      Host.trigger(obj("rival-chassis"), obj("finish-gate"));
      Host.trigger(obj("skate-chassis"), obj("finish-gate"));
      Assert.Equal("2", obj("place").GetComponent<Text>().text);
      Assert.False(MenuPart.main.worlds[1].isCompleted(new LevelId(2)));
      Host.step();
      again(3);
      Host.step();
      Host.trigger(obj("skate-chassis"), obj("finish-gate"));
      Assert.Equal("1", obj("place").GetComponent<Text>().text);
      Assert.True(MenuPart.main.worlds[1].isCompleted(new LevelId(2)));
    }

    [Fact]
    public void waterSpraysWhileHeldAndMonkeysDropNearAFireAfterTheirDelay() {
      var s = play(4);
      // The cannon sprays and its particles play while the button is held, and both stop on
      // release.
      Host.down(obj("water-button"));
      Assert.True(obj("cannon").GetComponent<Assets.Code.Firefighters.FirefighterCannon>().spraying);
      Assert.True(obj("water").GetComponent<ParticleSystem>().isPlaying);
      Host.up(obj("water-button"));
      Assert.False(obj("cannon").GetComponent<Assets.Code.Firefighters.FirefighterCannon>().spraying);
      Assert.False(obj("water").GetComponent<ParticleSystem>().isPlaying);
      Host.step();
      // No monkey drops at the start position. At x 6 one drops, an immediate second click is
      // refused, and after 50 steps another drops.
      Host.click(obj("monkey-button"));
      Assert.Equal(0, count("monkey(Clone)"));
      s.car.body.position = new Vector2(6, 0);
      Host.step();
      Host.click(obj("monkey-button"));
      Host.click(obj("monkey-button"));
      Assert.Equal(1, count("monkey(Clone)"));
      Host.step(50);
      Host.click(obj("monkey-button"));
      Assert.Equal(2, count("monkey(Clone)"));
      // Spraying for 52 steps puts the fire out, and after that no more monkeys drop.
      Host.down(obj("water-button"));
      Host.step(52);
      Assert.False(shown("fire"));
      Host.step(50);
      Host.click(obj("monkey-button"));
      Assert.Equal(2, count("monkey(Clone)"));
    }

    [Fact]
    public void transformingHidesTheTankFireButtonAndFiresSeekingShotsAtEnemiesInView() {
      play(5);
      // Two presses in a row give one shell.
      Host.down(obj("fire-button"));
      Host.up(obj("fire-button"));
      Host.down(obj("fire-button"));
      Assert.Equal(1, count("shell-shot(Clone)"));
      // Transforming hides the fire button and shows the robot, which launches a missile within
      // two steps, and the missile hitting the enemy removes it. Transforming back shows the
      // button again.
      Host.click(obj("transform-button"));
      Assert.False(shown("fire-button"));
      Assert.True(shown("tank-robot"));
      Host.step(2);
      Assert.Equal(1, count("missile-shot(Clone)"));
      Host.trigger(obj("missile-shot(Clone)"), obj("enemy"));
      Host.step();
      Assert.Null(Host.find("enemy"));
      Host.click(obj("transform-button"));
      Assert.True(shown("fire-button"));
    }
  }
}
