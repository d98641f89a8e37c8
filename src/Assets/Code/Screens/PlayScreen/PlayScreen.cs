using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.PlayScreen.Init;
using Assets.Code.Screens.PlayUI;
using Assets.MiniScripts.CodeEvents;
using Assets.modules.screen_controller;
using Code.Blocks;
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

    /// <summary>
    /// Runs now for the running session, else once the next one has its counters.
    /// </summary>
    public static void onPlayScreenInitialized(System.Act<PlayScreen> act) {
      if (instance.isSome) act(instance.get);
      else waitingForInit.Add(act);
    }

    /// <summary>
    /// The coins a completed level gives: its win reward and the coins collected in it.
    /// </summary>
    public static int coins(LevelCompletedNormalData data) {
      var reward = data.commonData.coinsReward;
      return (data.commonData.levelWon ? reward.options.coinsOnWin : 0) + (int) reward.coinsCollectedInLevelOpt.getOrElse(0u);
    }

    readonly PlayScreenBinding binding;
    public readonly LevelParams levelParams;
    public readonly Level level;
    public readonly BaseCar car;
    public readonly StandardPlayUI playUI;
    /// <summary>
    /// A block-world level's grid, with the inventory in its play UI layout.
    /// </summary>
    public readonly Option<BlockGridManager> blockGrid;
    readonly Option<DayCycle> dayCycle;
    readonly StandardPlayUI.Init playUIInit;
    /// <summary>
    /// The older block version's grid, while the level holds its grid helper.
    /// </summary>
    readonly Option<Blocks.BlockGridManager> oldBlockGrid;
    readonly IRxRef<PlayState> _playState = RxRef.a(PlayState.PLAYING);
    public IRxVal<PlayState> playState => _playState;
    readonly Subject<LevelCompletedNormalData> _completed = new Subject<LevelCompletedNormalData>();
    public IObservable<LevelCompletedNormalData> completed => _completed;
    /// <summary>
    /// How the finish ends the level; a layout that ranks the finish may make it lost.
    /// </summary>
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
      oldBlockGrid = F.opt(level.GetComponentInChildren<Blocks.BlockGridHelper>(true))
        .map(helper => Blocks.BlockGridManager.createInstance(helper.blockWidth, helper.blockHeight));
      // The block world (MinecraftLevel) joins here: its grid manager, day cycle and inventory.
      blockGrid = F.opt(level as MinecraftLevel).map(minecraftLevel => BlockGridManager.create(
        binding.blockGridParameters, minecraftLevel.dayCycleBindings.creatureSpawners, playUI.GetComponentInChildren<BlockInventory>(), level
      ));
      dayCycle = blockGrid.map(grid => {
        var cycle = ((MinecraftLevel) level).dayCycleBindings;
        return new DayCycle(cycle.dayDuration, cycle.nightDuration, cycle.transitionDuration, cycle.creatureSpawners, grid, DayCycleTransitions.active);
      });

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

    /// <summary>
    /// Each kind of car is initialised here, with the binding on the car's object.
    /// </summary>
    void initCar() {
      var data = F.opt(car.GetComponent<Cars.CarBinding>()).map(b => new BaseCar.CarInitData(F.some(new BaseCar.SpecificInitData(b))));
      if (car is Cars.MinecraftCar minecraft) minecraft.init(true, level.startingHealth, data, level as MinecraftLevel);
      else if (car is AdvancedCar advanced) advanced.initAdvanced(true, level.startingHealth, data, playState);
      else if (car.asCarUsingLevelNumber.isSome) car.asCarUsingLevelNumber.get.init(true, level.startingHealth, data, levelParams.levelNumber);
      else car.init(true, level.startingHealth, data);
    }

    /// <summary>
    /// Each kind of play UI layout is created here.
    /// </summary>
    StandardPlayUI.Init createPlayUI(StandardPlayUIParameters parameters) {
      // The layouts start their frame loops on the shown screen.
      gameObject.SetActive(true);
      T inCar<T>() => car.GetComponentInChildren<T>();
      switch (playUI) {
        case JumpPlayUI jump:
          return new JumpPlayUI.Init(jump, parameters, playState, finish => { if (!finish.won) finishState = LevelCompleteState.FinishedLost; });
        case FirefighterPlayUI firefighter: return new FirefighterPlayUI.Init(firefighter, parameters);
        case AutomatronTankPlayUI tank: return new AutomatronTankPlayUI.Init(
          tank, inCar<Transformers.TransformingModule>(), inCar<Cars.Projectiles.CarSeekingProjectileBinding>(), parameters,
          inCar<CarProjectileBinding>(), binding.gameCamera
        );
        case AutomatronsPlayUI automatrons: return new AutomatronsPlayUI.Init(
          automatrons, inCar<Transformers.TransformingModule>(), inCar<Cars.Projectiles.CarSeekingProjectileBinding>(), parameters, binding.gameCamera
        );
        default: return new StandardPlayUI.Init(playUI, parameters);
      }
    }

    /// <summary>
    /// Moves from the offset now in use to the given one over its duration.
    /// </summary>
    public CameraOffsetData customCameraOffset {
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
      foreach (var grid in blockGrid) {
        if (Input.GetMouseButtonDown(0)) grid.touch(grid.worldToGridPos(binding.gameCamera.ScreenToWorldPoint(Input.mousePosition)));
        if (Input.GetMouseButtonUp(0)) grid.release();
      }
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

    /// <summary>
    /// Leaving the screen ends the session and removes the level, its car and the layout.
    /// </summary>
    public override void disable() {
      base.disable();
      playUIInit.Dispose();
      Object.Destroy(playUI.gameObject);
      foreach (var cycle in dayCycle) cycle.Dispose();
      foreach (var grid in blockGrid) grid.Dispose();
      // Its blocks leave the older version's grid before the grid goes.
      foreach (var grid in oldBlockGrid) { level.gameObject.SetActive(false); grid.Dispose(); }
      Object.Destroy(level.gameObject);
      if (instance.isSome && instance.get == this) instance = F.none<PlayScreen>();
    }
  }
}
