using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.PlayUI;
using Assets.MiniScripts.CodeEvents;
using Assets.modules.screen_controller;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Screens.PlayScreen {
  /// <summary>
  /// One play session, from the level start until the screen is left: spawns the level and its car,
  /// inits the car and creates the level's play UI layout by their kinds, makes the camera follow
  /// the car (with the chases and offsets of the level's code events), and ends the level at the
  /// finish or when the car signals a failure, pushing its completion data to
  /// <see cref="completed"/>.
  /// </summary>
  public class PlayScreen : DefaultScreen {
    public static Option<PlayScreen> instance { get; private set; } = F.none<PlayScreen>();
    public static Option<BaseCar> carInstance => instance.map(screen => screen.car);
    static readonly List<System.Act<PlayScreen>> waitingForInit = new List<System.Act<PlayScreen>>();

    /// <summary>Runs now for the running session, else once the next one has its counters.</summary>
    public static void onPlayScreenInitialized(System.Act<PlayScreen> act) {
      if (instance.isSome) act(instance.get);
      else waitingForInit.Add(act);
    }

    /// <summary>The coins a completed level gives: its win reward and the coins collected in it.</summary>
    public static int coins(LevelCompletedNormalData data) {
      var reward = data.commonData.coinsReward;
      return (data.commonData.levelWon ? reward.options.coinsOnWin : 0) + (int) reward.coinsCollectedInLevelOpt.getOrElse(0u);
    }

    readonly PlayScreenBinding binding;
    public readonly LevelParams levelParams;
    public readonly Level level;
    public readonly BaseCar car;
    public readonly StandardPlayUI playUI;
    readonly StandardPlayUI.Init playUIInit;
    readonly IRxRef<PlayState> _playState = RxRef.a(PlayState.PLAYING);
    public IRxVal<PlayState> playState => _playState;
    readonly Subject<LevelCompletedNormalData> _completed = new Subject<LevelCompletedNormalData>();
    public IObservable<LevelCompletedNormalData> completed => _completed;
    /// <summary>How the finish ends the level; a layout that ranks the finish may make it lost.</summary>
    public LevelCompleteState finishState = LevelCompleteState.FinishedWon;

    public readonly CameraChaseController chase = new CameraChaseController();
    CameraOffsetData _customCameraOffset;
    Vector3 cameraOffset, offsetFrom;
    float offsetSetAt, maxSpeed;
    readonly float startTime, startX;
    int frames;

    public override GameObject gameObject => binding.gameObject;

    public PlayScreen(PlayScreenBinding binding, GameObject levelPrefab, LevelParams levelParams) : base(ScreensEnum.Play) {
      this.binding = binding;
      this.levelParams = levelParams;
      levelParams.timesPlayerPlayedThisLevel.value++;
      _customCameraOffset = new CameraOffsetData(cameraOffset = binding.cameraOffset, 0);
      instance = F.some(this);
      foreach (var act in waitingForInit) act(this);
      waitingForInit.Clear();

      level = Object.Instantiate(levelPrefab).GetComponent<Level>();
      car = Object.Instantiate(level.car, level.carSpawn.position, level.carSpawn.rotation, level.transform);
      initCar();
      playUI = Object.Instantiate(level.playUI, binding.transform, false);
      playUIInit = createPlayUI(new StandardPlayUIParameters(car, playState));
      // The block world (MinecraftLevel) joins here: its grid manager, day cycle and inventory.

      startTime = Time.time;
      startX = car.body.position.x;
      car.carTrigger.subscribe(car.gameObject, other => {
        if (other.CompareTag(Tags.finish)) end(PlayState.FINISHED);
      });
      car.failure.subscribe(car.gameObject, _ => end(PlayState.FAILED));
      ASync.EveryFrame(level.gameObject, () => {
        update();
        return true;
      });
    }

    /// <summary>Each kind of car is initialised here.</summary>
    void initCar() => car.init(true, level.startingHealth, F.none<BaseCar.CarInitData>());

    /// <summary>Each kind of play UI layout is created here.</summary>
    StandardPlayUI.Init createPlayUI(StandardPlayUIParameters parameters) => new StandardPlayUI.Init(playUI, parameters);

    /// <summary>Moves from the offset now in use to the given one over its duration.</summary>
    public CameraOffsetData customCameraOffset {
      get => _customCameraOffset;
      set {
        offsetFrom = cameraOffset;
        offsetSetAt = Time.time;
        _customCameraOffset = value;
      }
    }

    public void setChase(Transform target, float duration, float zoom) =>
      chase.chase(Either<Transform, Vector3>.Left(target), duration, zoom);

    public void resetChase(float duration) => chase.resetChase(duration, binding.gameCamera.transform.position);

    void update() {
      frames++;
      maxSpeed = Mathf.Max(maxSpeed, car.body.velocity.magnitude);
      var offset = _customCameraOffset;
      cameraOffset = Vector3.Lerp(
        offsetFrom, offset.offset, offset.duration > 0 ? (Time.time - offsetSetAt) / offset.duration : 1
      );
      var camera = binding.gameCamera.transform;
      var playerCamPos = (Vector3) car.body.position + cameraOffset;
      camera.position = chase.state == CameraChaseController.ChaseState.None
        ? playerCamPos
        : chase.getCameraPos(camera.position, playerCamPos, Time.deltaTime);
      // The block world's touched cells go to mining and placing here.
    }

    void end(PlayState endState) {
      if (_playState.value != PlayState.PLAYING) return;
      // Subscribers to the play state (a layout ranking the finish) may still set finishState.
      _playState.value = endState;
      var state = endState == PlayState.FINISHED ? finishState : LevelCompleteState.Failed;
      var time = Time.time - startTime;
      var common = new LevelCompletedCommonData(
        time, time > 0 ? frames / time : 0, car.body.position.x - startX, maxSpeed, false,
        levelParams.timesPlayerLostThisLevel, new CoinsReward(level.coinsReward, F.none<uint>()), state
      );
      _completed.push(new LevelCompletedNormalData(common, common.levelWon ? level.starsFor(time) : 0));
    }

    /// <summary>Leaving the screen ends the session and removes the level, its car and the layout.</summary>
    public override void disable() {
      base.disable();
      playUIInit.Dispose();
      Object.Destroy(playUI.gameObject);
      Object.Destroy(level.gameObject);
      if (instance.isSome && instance.get == this) instance = F.none<PlayScreen>();
    }
  }
}
