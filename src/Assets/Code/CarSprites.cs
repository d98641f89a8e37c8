/*
 * Keeps a car's visual rig: serialized placement data for the body, left and right wheels and
 * accessory groups, from which it derives default parts, slots and part models. The sync and async
 * loaders both call a shared generic loadCarPartsSpawner overload, wrapping each part load in
 * either Id or Future. They then narrow the result to a SpawnCarParts delegate, which is applied
 * to a CarSprites instance. After parts exist, init attaches the rig to a BaseCar and sets the car
 * field. lateUpdate does nothing until that field is set. Fades share one coroutine handle, so a
 * new fade stops the previous one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using JetBrains.Annotations;
using Spine.Unity;
using com.tinylabproductions.TLPGame.Data;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Concurrent;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Functional.higher_kinds;
using com.tinylabproductions.TLPLib.ResourceReference;
using com.tinylabproductions.TLPLib.unity_serialization;
using com.tinylabproductions.TLPLib.validations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code {
  public partial class CarSprites : MonoBehaviour, IMB_OnDrawGizmosSelected {
    #region Loading spawner

    /// <summary>
    /// Wraps LoaderArgs so the same spawn can be loaded synchronously or asynchronously. Equality
    /// and hashing depend on args alone, so two loaders built from equal args compare equal.
    /// </summary>
    public class Loader : ILoader<SpawnCarParts>, IEquatable<Loader> {
      readonly LoaderArgs args;

      public SpawnCarParts loadSync() => loadCarPartsSpawner(args);

      /// <summary>
      /// Returns the async operation handle paired with a future that completes with the spawner.
      /// </summary>
      public Tpl<IAsyncOperation, Future<SpawnCarParts>> loadASync() =>
        loadCarPartsSpawnerAsync(args);

      public Loader(LoaderArgs args) { this.args = args; }

      public override string ToString() => "Loader(args: " + args + ")";
      /// <summary>
      /// Starting from 0, the combine step gives 0 * 397 ^ h = h, so the result is simply
      /// args.GetHashCode().
      /// </summary>
      public override int GetHashCode() {
        int hashCode = 0;
        hashCode = (hashCode * 397) ^ args.GetHashCode();
        return hashCode;
      }
      public bool Equals(Loader other) => args.Equals(other.args);
      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        return obj is Loader && Equals((Loader) obj);
      }
      /// <summary>
      /// The static object.Equals returns true for the same reference and false when only one side
      /// is null. Otherwise it calls the Equals(object) override above.
      /// </summary>
      public static bool operator ==(Loader left, Loader right) => Equals(left, right);
      public static bool operator !=(Loader left, Loader right) => !Equals(left, right);
    }

    /// <summary>
    /// Everything one spawn needs: which parts and colors to use, an optional layer and the factory
    /// used when applying colors. Equal args make equal Loaders.
    /// </summary>
    public struct LoaderArgs : IEquatable<LoaderArgs> {
      public readonly PartsForSingleCar parts;
      /// <summary>
      /// When set, spawnPart moves every spawned part, including its children, onto this layer.
      /// When empty, the layers from the prefabs are kept.
      /// </summary>
      public readonly Option<UnityLayer> layerOpt;
      public readonly ICarMaterialFactory carMaterialFactory;

      public LoaderArgs(
        PartsForSingleCar parts,
        Option<UnityLayer> layerOpt,
        ICarMaterialFactory carMaterialFactory
      ) {
        this.parts = parts;
        this.layerOpt = layerOpt;
        this.carMaterialFactory = carMaterialFactory;
      }
      public override string ToString() =>
        "LoaderArgs(parts: " + parts + ", layerOpt: " + layerOpt + ", carMaterialFactory: " +
        carMaterialFactory + ")";
      /// <summary>
      /// Multiply-by-397 then XOR combine of each field in turn. unchecked lets the multiplication
      /// wrap on overflow instead of throwing, and a null factory contributes 0.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          int hashCode = 0;
          hashCode = (hashCode * 397) ^ parts.GetHashCode();
          hashCode = (hashCode * 397) ^ layerOpt.GetHashCode();
          hashCode = (hashCode * 397) ^ (carMaterialFactory == null ? 0 : carMaterialFactory.GetHashCode());
          return hashCode;
        }
      }
      public bool Equals(LoaderArgs other) =>
        parts.Equals(other.parts) && layerOpt.Equals(other.layerOpt) &&
        carMaterialFactory.Equals(other.carMaterialFactory);
      public override bool Equals(object obj) =>
        !ReferenceEquals(null, obj) && obj is LoaderArgs && Equals((LoaderArgs) obj);
      public static bool operator ==(LoaderArgs left, LoaderArgs right) => left.Equals(right);
      public static bool operator !=(LoaderArgs left, LoaderArgs right) => !left.Equals(right);
    }

    /// <summary>
    /// Each part loader is loaded asynchronously, and its Future&lt;CarPartSprites&gt; is upcast to
    /// HigherKind&lt;Future.W, ...&gt; so the generic overload can combine results through
    /// Monads.i. map2 then narrows the second tuple element back to a Future&lt;SpawnCarParts&gt;.
    /// </summary>
    [PublicAPI]
    public static Tpl<IAsyncOperation, Future<SpawnCarParts>> loadCarPartsSpawnerAsync(
      LoaderArgs args
    ) =>
      loadCarPartsSpawner(
        loader => loader
          .loadASync()
          .map2(a => ((Future<CarPartSprites>) a).upcast(null as HigherKind<Future.W, CarPartSprites>)),
        Monads.i,
        args
      )
      .map2(a => a.narrowK());

    /// <summary>
    /// Uses the same generic path as the async version, but each loader.loadSync result is wrapped
    /// in Id and paired with ASyncOperationFake.instance so the tuple shape matches. Only the
    /// narrowed second element, the spawner itself, is returned.
    /// </summary>
    [PublicAPI]
    public static SpawnCarParts loadCarPartsSpawner(LoaderArgs args) =>
      loadCarPartsSpawner(
        loader => F.t<IAsyncOperation, HigherKind<Id.W, CarPartSprites>>(
          ASyncOperationFake.instance,
          Id.a(loader.loadSync()).upcast(null as HigherKind<Id.W, CarPartSprites>)
        )
      , Monads.i, args
      )._2.narrowK();

    /// <summary>
    /// Loads every part immediately and applies the resulting spawner to this instance in the same
    /// call.
    /// </summary>
    public void spawnCarParts(LoaderArgs args) => loadCarPartsSpawner(args)(this);

    /// <summary>
    /// Clones the prefab under placementSpot and zeroes its local position so it sits exactly on
    /// the spot. It then applies the optional scale multiplier, the optional layer and the optional
    /// color in that order, and each step is skipped when its Option is empty.
    /// </summary>
    static CarPartSprites spawnPart<Binding>(
      CarPartSprites spritesPrefab,
      CarPartBindingWithColor<Binding> partBinding,
      Transform placementSpot,
      Option<Vector3> customScaleMultiplier,
      Option<UnityLayer> layerOpt,
      ICarMaterialFactory carMaterialFactory
    ) where Binding : CarPartBinding {
      var spawned = spritesPrefab.clone(parent: placementSpot);
      spawned.transform.localPosition = Vector3.zero;
      // The multiplier is combined with the clone's own local scale rather than replacing it.
      foreach (var multiplier in customScaleMultiplier)
        spawned.transform.localScale = spawned.transform.localScale.multiply(multiplier);
      foreach (var layer in layerOpt) spawned.gameObject.setLayerRecursively(layer);

      // Only bindings that carry a color touch materials; uncolored parts keep what the prefab
      // has.
      foreach (var color in partBinding.colorOpt) {
        color.applyTo(spawned, carMaterialFactory);
      }

      return spawned;
    }
    #endregion

    /// <summary>
    /// Local y distance below the rig's origin where the wheel bottoms sit. init uses it to keep
    /// wheels on the ground when scaling, and the selection gizmo draws it.
    /// </summary>
    public const float WHEEL_BOTTOM = 2.45f;
    const EditorTab defaultTab = EditorTab.Misc;

    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.Body)]
    [FormerlySerializedAs("bodyPlacement")]
    CarSprites.BodyPlacement _bodyPlacement;

    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.LeftWheel)]
    CarSprites.UnityOptionWheelPlacements _leftWheelPlacements;

    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.RightWheel)]
    CarSprites.UnityOptionWheelPlacements _rightWheelPlacements;

    /// <summary>
    /// Each group offers several accessory types that share spots; per the help text, only one type
    /// from a group can be selected at a time.
    /// </summary>
    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.Accesories)]
    [Help(HelpType.Info, "You can only select one type of accessory from a single group.")]
    [Collection("getAccessoryTypes")]
    CarSprites.AccessoryPlacementGroup[] _accessoryPlacementsGroups;

    public CarSprites.BodyPlacement bodyPlacement {
      get { return _bodyPlacement; }
    }

    public CarSprites.UnityOptionWheelPlacements leftWheelPlacements {
      get { return _leftWheelPlacements; }
    }

    public CarSprites.UnityOptionWheelPlacements rightWheelPlacements {
      get { return _rightWheelPlacements; }
    }

    public IEnumerable<CarSprites.AccessoryPlacementGroup> accessoryPlacementsGroups {
      get { return _accessoryPlacementsGroups; }
    }

    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.Misc)]
    UnityOptionGameObject leftWheelOpt;

    [UnityEngine.SerializeField, NotNull, Tab(EditorTab.Misc)]
    UnityOptionGameObject rightWheelOpt;

    [UnityEngine.SerializeField, Tab(EditorTab.Misc)]
    [FormerlySerializedAs("iconOffset")]
    [Help(HelpType.Info, "Used in car select screen to position the car inside a button.")]
    Vector2 _uiIconOffset;

    public Vector2 uiIconOffset {
      get { return _uiIconOffset; }
    }

    [Tab(EditorTab.Misc)] public float iconScaleFactor = 1.0f;

    [UnityEngine.SerializeField, Tab(EditorTab.Misc)]
    [FormerlySerializedAs("uiDemoCarRect")]
    [Help(HelpType.Info, "Used in car customization screen to position the car inside the demo platform.")]
    Rect _uiDemoCarRect = new Rect(-1, -1, 2, 2);

    public Rect uiDemoCarRect {
      get { return _uiDemoCarRect; }
    }

    /// <summary>
    /// Parts currently instantiated on this rig. init, lateUpdate and the UI methods forward to
    /// each of them, and resetSprites destroys them and empties the list.
    /// </summary>
    public ImmutableList<CarPartSprites> currentlySpawnedParts { get; private set; } =
      ImmutableList<CarPartSprites>.Empty;

    public Option<WheelSprite> leftWheelSprite { get; private set; }
    public Option<WheelSprite> rightWheelSprite { get; private set; }

    /// <summary>
    /// Handle of the running fade. It starts as an empty disposable so the first Dispose in
    /// fadeAllSpritesAndSkeletons is harmless.
    /// </summary>
    IDisposable fadingCoroutine = F.emptyDisposable;
    /// <summary>
    /// Set only by init; lateUpdate returns early while it is null.
    /// </summary>
    BaseCar car;

    // Editor window specific methods.
    string[] getAccessoryTypes {
      // Builds one label per accessory group, prefixed with its index, with the group's type
      // titles joined by ", ". A null type shows as an empty title. For example, group 0 with
      // titles A and B gives "[0] A, B".
      get {
        return _accessoryPlacementsGroups
          .Select((a, idx) => a.placements.Select(_ => _.type == null ? "" : _.type.partTitle).mkString(", ", $"[{idx}] "))
          .ToArray();
      }
    }

    /// <summary>
    /// One slot per accessory group, one per wheel side whose placements are present (left before
    /// right), and one for the body. A side with no wheel placements adds no slot.
    /// </summary>
    public CarSlots allSlots =>
      new CarSlots(
        _accessoryPlacementsGroups.Select(a => a.getSlot())
          .Concat(_leftWheelPlacements.value.map(a => a.getSlot()))
          .Concat(_rightWheelPlacements.value.map(a => a.getSlot()))
          .Concat(_bodyPlacement.getSlot())
          .ToImmutableList()
      );

    /// <summary>
    /// For each placement, expands its default part into every color model through
    /// createAllColorModels, using the placement's default color and the unlock config. Right and
    /// left wheels go into one set, so identical models from both sides appear once. Groups without
    /// a default accessory add nothing.
    /// </summary>
    public CarPartModels allDefaultPartModels(PartUnlocksForAllCarsCfg unlocksCfg) {
      IEnumerable<CarPartModel<Binding>> createModels<Binding>(Placement placement, Binding defaultPart)
        where Binding : CarPartBinding =>
        CarPartModel<Binding>.createAllColorModels(defaultPart, placement.getDefaultColor, unlocksCfg);

      return new CarPartModels(
        _rightWheelPlacements.value.asEnum().SelectMany(a => createModels(a, a.defaultPart))
          .Concat(_leftWheelPlacements.value.asEnum().SelectMany(a => createModels(a, a.defaultPart)))
          .ToImmutableHashSet(),
        _accessoryPlacementsGroups
          .SelectMany(group => group.defaultPartWithColor.asEnum().SelectMany(part => createModels(group, part.binding)))
          .ToImmutableHashSet(),
        createModels(_bodyPlacement, _bodyPlacement.defaultPart).ToImmutableHashSet()
      );
    }

    /// <summary>
    /// Same sources as allDefaultPartModels, but it keeps a single binding per placement with its
    /// default color. collect skips accessory groups that have no default part.
    /// </summary>
    public PartsForSingleCar defaultCarParts() =>
      new PartsForSingleCar(
        new CarPartBindingWithColor<BodyPartBinding>(_bodyPlacement.defaultPart, _bodyPlacement.getDefaultColor),
        _rightWheelPlacements.value.map(a => new CarPartBindingWithColor<WheelPartBinding>(a.defaultPart, a.getDefaultColor)),
        _leftWheelPlacements.value.map(a => new CarPartBindingWithColor<WheelPartBinding>(a.defaultPart, a.getDefaultColor)),
        _accessoryPlacementsGroups.collect(a => a.defaultPartWithColor).ToImmutableHashSet()
      );

    /// <summary>
    /// Parents the rig under the car body and resets its local pose before applying the car's scale
    /// and offset. Both later steps depend on starting from that reset pose.
    /// </summary>
    public void init(BaseCar car) {
      this.car = car;
      transform.parent = car.body.transform;
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      foreach (var scale in car.spritesScale.value) {
        transform.localScale *= scale;
        // Moving down by WHEEL_BOTTOM * (1 - scale) keeps the wheel line at the same height after
        // scaling; for example, scale 0.8 gives y = -2.45 * 0.2 = -0.49. This line sets the
        // position, so the offset below must come after it or the offset would be lost.
        transform.localPosition = new Vector3(0, -WHEEL_BOTTOM * (1 - scale));
      }

      foreach (var offset in car.spritesOffset.value) {
        transform.localPosition += (Vector3) offset;
      }

      // Wheel sprites are bound only for cars with wheels. For any other car, leftWheelSprite and
      // rightWheelSprite are not reassigned here.
      foreach (var carWithWheels in F.opt(car as BaseCarWithWheels)) {
        leftWheelSprite =
          leftWheelOpt.value
                      .map(go => go.EnsureComponent<WheelSprite>().init(carWithWheels.leftWheel,
                        carWithWheels));
        rightWheelSprite =
          rightWheelOpt.value
                       .map(go => go.EnsureComponent<WheelSprite>().init(carWithWheels.rightWheel,
                         carWithWheels));
      }

      // Spawned parts are initialized last, once the car and the transform are in place.
      foreach (var spawned in currentlySpawnedParts) spawned.init();
    }

    public void customizationUiInit() {
      foreach (var part in currentlySpawnedParts) part.customizationUiInit();
    }

    /// <summary>
    /// Play mode uses Destroy, which takes effect at the end of the frame, while edit mode needs
    /// DestroyImmediate. The truthiness check skips parts whose Unity objects are already
    /// destroyed.
    /// </summary>
    void resetSprites() {
      foreach (var cpSprites in currentlySpawnedParts) {
        if (cpSprites) {
          if (Application.isPlaying) Destroy(cpSprites.gameObject);
          else DestroyImmediate(cpSprites.gameObject);
        }
      }

      currentlySpawnedParts = ImmutableList<CarPartSprites>.Empty;
    }

    /// <summary>
    /// Affects only the wheel sprites that init or initWorldSelect created; with none present this
    /// does nothing.
    /// </summary>
    public void rotateWheels(float amount) {
      foreach (var wheelSprite in leftWheelSprite)
        wheelSprite.rotateWheelsInMenu(amount);
      foreach (var wheelSprite in rightWheelSprite)
        wheelSprite.rotateWheelsInMenu(amount);
    }

    public void inMenuUpdate() {
      foreach (var sprites in currentlySpawnedParts) sprites.inMenuUpdate();
    }

    /// <summary>
    /// Ensures the WheelSprite components exist without binding them to car wheels, as init does,
    /// and then runs the UI setup on the parts.
    /// </summary>
    public void initWorldSelect() {
      leftWheelSprite = leftWheelOpt.value.map(go => go.EnsureComponent<WheelSprite>());
      rightWheelSprite = rightWheelOpt.value.map(go => go.EnsureComponent<WheelSprite>());
      initUi();
    }

    public void initUi() {
      foreach (var part in currentlySpawnedParts) part.initUi();
    }

    /// <summary>
    /// Passing rotateWheels false skips wheel sprite updates, but spawned parts are still updated
    /// each call.
    /// </summary>
    public void lateUpdate(
      bool wheelPositionsLocked, Option<CarAudioPlayer> customAudio, BaseCar.DriveMode driveMode,
      int lastWheelCollision, bool rotateWheels = true
    ) {
      if (!isActiveAndEnabled || car == null) return;

      if (rotateWheels) {
        foreach (var w in leftWheelSprite)
          w.onLateUpdate(wheelPositionsLocked);

        foreach (var w in rightWheelSprite)
          w.onLateUpdate(wheelPositionsLocked);
      }

      foreach (var part in currentlySpawnedParts) part.lateUpdate(car, customAudio, driveMode, lastWheelCollision);
    }

    public void fadeOut(float time) { fadeAllSpritesAndSkeletons(0, time); }

    public void fadeIn(float time) { fadeAllSpritesAndSkeletons(1, time); }

    /// <summary>
    /// Collects renderers and skeletons under the rig, including inactive ones. The starting alpha
    /// comes from the first SpriteRenderer, or else the first skeleton. If neither exists, no fade
    /// starts. The previous fade is disposed first so two coroutines never write alpha at once.
    /// </summary>
    void fadeAllSpritesAndSkeletons(float targetAlpha, float time) {
      var srArray = GetComponentsInChildren<SpriteRenderer>(true);
      var spineArray = GetComponentsInChildren<SkeletonAnimation>(true);
      // we fade all if any one has alpha to begin with,
      // as we assume all parts have the same alpha to begin with
      foreach (
        var alpha in srArray.@get(0).map(a => a.color)
                     || spineArray.@get(0).map(a => a.Skeleton.GetColor())
      ) {
        fadingCoroutine.Dispose();
        fadingCoroutine = ASync.StartCoroutine(
          spriteAndSkeletonAlphaFade(srArray, spineArray, alpha.a, targetAlpha, time)
        );
      }
    }

    /// <summary>
    /// Elapsed time grows before each lerp, so the first frame is already partly faded. Mathf.Lerp
    /// clamps t to 0..1, so the last pass lands exactly on the target. For example, from 1 to 0
    /// over 1 second at 0.25 per frame gives alphas 0.75, 0.5, 0.25, 0 and 0 again. With time 0, t
    /// becomes infinity, which clamps to 1, so the target is set in one frame.
    /// </summary>
    static IEnumerator spriteAndSkeletonAlphaFade(
      SpriteRenderer[] srArray, SkeletonAnimation[] spineArray,
      float from, float to, float time
    ) {
      var elapsedTime = 0.0f;
      while (elapsedTime <= time) {
        elapsedTime += Time.deltaTime;
        var alpha = Mathf.Lerp(from, to, elapsedTime / time);
        foreach (var spriteRenderer in srArray)
          spriteRenderer.color = spriteRenderer.color.withAlpha(alpha);
        foreach (var skeletonAnimation in spineArray)
          skeletonAnimation.skeleton.SetColor(skeletonAnimation.skeleton.GetColor().withAlpha(alpha));
        yield return null;
      }
    }

    /// <summary>
    /// Draws an 8-unit horizontal line at the wheel bottom, offset from the world position without
    /// applying the rig's scale.
    /// </summary>
    public void OnDrawGizmosSelected() {
      var pos = this.transform.position;
      Gizmos.DrawLine(pos + new Vector3(-4, -WHEEL_BOTTOM), pos + new Vector3(4, -WHEEL_BOTTOM));
    }

    /// <summary>
    /// The Vector2 offset becomes a Vector3 with z 0. For example, offset (0.5, -1) with factor 2
    /// gives position (1, -2, 0) and a uniform scale of 2.
    /// </summary>
    public void applyIconOffsetAndScale() {
      transform.localPosition = uiIconOffset * iconScaleFactor;
      applyIconScale();
    }

    public void applyIconScale() => transform.localScale = Vector3.one * iconScaleFactor;

    /// <summary>
    /// Searches only under the body placement spot, so components on wheels or accessories are not
    /// found.
    /// </summary>
    public Option<A> getBodyComponentOption<A>() where A : UnityEngine.Object {
      return bodyPlacement.placementSpot.GetComponentInChildrenOption<A>();
    }

    #region types

    public enum AnimatorSpeedType : byte {
      LeftWheelRotation,
      BodyVelocityX
    }

    public enum AnimatorClampType : byte {
      NonClamped,
      ClampedToZero,
      Mirrored
    }

    [System.Serializable]
    public class UnityOptionWheelPlacements : UnityOption<CarSprites.WheelPlacements> {}

    [System.Serializable]
    public class UnityOptionAccessoryCarPartBinding
      : UnityOption<AccessoryPartBinding> {
      public UnityOptionAccessoryCarPartBinding(Option<AccessoryPartBinding> value) : base(value) { }
    }

    /// <summary>
    /// Base for every placement type. The default color is optional, and every derived placement
    /// exposes its default part as a CarPartBinding Option.
    /// </summary>
    [System.Serializable]
    public abstract class Placement {
      public UnityOptionColorData defaultColor;
      public Option<ColorData> getDefaultColor => defaultColor.value;
      public abstract Option<CarPartBinding> defaultPartOpt { get; }
    }

    [System.Serializable]
    public class WheelPlacements : Placement {
      [NotNull, NonEmpty] public WheelPlacement[] wheelPlacements;
      [NotNull] public WheelPartBinding defaultPart;

      /// <summary>
      /// The slot's type is taken from the default wheel part.
      /// </summary>
      public CarPartSlot getSlot() => new CarPartSlot(defaultPart.type);
      public override Option<CarPartBinding> defaultPartOpt { get { return defaultPart.some<CarPartBinding>(); } }
    }

    [System.Serializable]
    public class WheelPlacement {
      [NotNull] public Transform position;
      public WheelOrder wheelOrder;

      public enum WheelOrder {
        OnTopOfBody,
        BehindBody
      }
    }

    [System.Serializable]
    public class BodyPlacement : Placement {
      [NotNull] public Transform placementSpot;
      [NotNull] public BodyPartBinding defaultPart;

      public CarPartSlot getSlot() => new CarPartSlot(defaultPart.type);
      public override Option<CarPartBinding> defaultPartOpt { get { return defaultPart.some<CarPartBinding>(); } }
    }

    /// <summary>
    /// The nested Placement class hides the outer one inside this type, which is why the base class
    /// is written as CarSprites.Placement.
    /// </summary>
    [System.Serializable]
    public class AccessoryPlacementGroup : CarSprites.Placement {
      [System.Serializable]
      public class Placement {
        [NotNull] public AccessoryType type;
        [NotNull, NonEmpty] public Transform[] placementSpots = F.emptyArray<Transform>();
      }

      [NotNull] public UnityOptionAccessoryCarPartBinding defaultPart;

      [NotNull, NonEmpty]

      public Placement[] placements = F.emptyArray<Placement>();

      /// <summary>
      /// Empty when the group has no default accessory; otherwise it pairs the part with the
      /// group's default color.
      /// </summary>
      public Option<CarPartBindingWithColor<AccessoryPartBinding>> defaultPartWithColor =>
        defaultPart.value.map(p => CarPartBindingWithColor.a(p, getDefaultColor));

      /// <summary>
      /// Returns the spots of the first placement whose type matches, or an empty Option when none
      /// matches.
      /// </summary>
      public Option<IEnumerable<Transform>> placementSpots(AccessoryType type) {
        return placements.find(a => a.type == type).map<IEnumerable<Transform>>(a => a.placementSpots);
      }

      /// <summary>
      /// The slot lists every accessory type in the group, in declared order.
      /// </summary>
      public CarPartSlot getSlot() => new CarPartSlot(placements.Select<Placement, CarPartType>(a => a.type).ToArray());
      public override Option<CarPartBinding> defaultPartOpt { get {
        return defaultPart.value.map<CarPartBinding>(a => a);
      } }
    }

    /// <summary>
    /// One car's chosen parts. Wheels are optional per side, and accessories are compared as sets
    /// by content.
    /// </summary>
    public struct PartsForSingleCar : IEquatable<PartsForSingleCar> {
      public readonly CarPartBindingWithColor<BodyPartBinding> body;
      public readonly Option<CarPartBindingWithColor<WheelPartBinding>> rightWheels;
      public readonly Option<CarPartBindingWithColor<WheelPartBinding>> leftWheels;
      public readonly ImmutableHashSet<CarPartBindingWithColor<AccessoryPartBinding>> accessories;

      public bool Equals(PartsForSingleCar other) =>
        body == other.body && rightWheels == other.rightWheels && leftWheels == other.leftWheels &&
        accessories.SetEquals(other.accessories);

      public override bool Equals(object obj) =>
        !ReferenceEquals(null, obj) && obj is PartsForSingleCar &&
        Equals((PartsForSingleCar) obj);

      public static bool operator ==(PartsForSingleCar left, PartsForSingleCar right) => left.Equals(right);
      public static bool operator !=(PartsForSingleCar left, PartsForSingleCar right) => !left.Equals(right);

      /// <summary>
      /// Turns each binding into a model with the unlock config, keeping the same shape: optional
      /// wheels stay optional.
      /// </summary>
      public PartModelsForSingleCar createModels(PartUnlocksForAllCarsCfg unlockCfg) =>
        new PartModelsForSingleCar(
          body.createModel(unlockCfg),
          rightWheels.map(a => a.createModel(unlockCfg)),
          leftWheels.map(a => a.createModel(unlockCfg)),
          accessories.Select(a => a.createModel(unlockCfg)).ToImmutableHashSet()
        );

      public PartsForSingleCar(
        CarPartBindingWithColor<BodyPartBinding> body,
        Option<CarPartBindingWithColor<WheelPartBinding>> rightWheels,
        Option<CarPartBindingWithColor<WheelPartBinding>> leftWheels,
        ImmutableHashSet<CarPartBindingWithColor<AccessoryPartBinding>> accessories
      ) {
        this.body = body;
        this.rightWheels = rightWheels;
        this.leftWheels = leftWheels;
        this.accessories = accessories;
      }
      public override string ToString() =>
        "PartsForSingleCar(body: " + body + ", rightWheels: " + rightWheels + ", leftWheels: " +
        leftWheels + ", accessories: " + accessories + ")";
      /// <summary>
      /// Accessories add only their count to the hash, so two sets with the same content but built
      /// separately still hash alike. For example, two {A, B} sets both add 2.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          int hashCode = 0;
          hashCode = (hashCode * 397) ^ body.GetHashCode();
          hashCode = (hashCode * 397) ^ rightWheels.GetHashCode();
          hashCode = (hashCode * 397) ^ leftWheels.GetHashCode();
          hashCode = (hashCode * 397) ^ (accessories == null ? 0 : accessories.Count);
          return hashCode;
        }
      }
    }

    /// <summary>
    /// Model counterpart of PartsForSingleCar. The with methods return copies with one part group
    /// replaced, and partsForSingleCar maps back to bindings.
    /// </summary>
    public struct PartModelsForSingleCar : IEquatable<PartModelsForSingleCar> {
      public readonly CarPartModel<BodyPartBinding> body;
      public readonly Option<CarPartModel<WheelPartBinding>> rightWheels;
      public readonly Option<CarPartModel<WheelPartBinding>> leftWheels;
      public readonly ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories;

      /// <summary>
      /// Both wheel sides are merged into one set, so identical left and right wheel models appear
      /// once.
      /// </summary>
      public CarPartModels allModels =>
        new CarPartModels(
          rightWheels.asEnum().Concat(leftWheels.asEnum()).ToImmutableHashSet(), accessories,
          ImmutableHashSet.Create(body)
        );

      public PartModelsForSingleCar withBody(CarPartModel<BodyPartBinding> body) =>
        new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

      public PartModelsForSingleCar withWheels(
        Option<CarPartModel<WheelPartBinding>> rightWheels, Option<CarPartModel<WheelPartBinding>> leftWheels
      ) =>
        new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

      public PartModelsForSingleCar withAccessories(ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories) =>
        new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

      public PartsForSingleCar partsForSingleCar() {
        return new PartsForSingleCar(
          body.bindingWithColor, rightWheels.map(a => a.bindingWithColor),
          leftWheels.map(a => a.bindingWithColor), accessories.Select(a => a.bindingWithColor).ToImmutableHashSet()
        );
      }

      public bool Equals(PartModelsForSingleCar other) =>
        body == other.body && rightWheels == other.rightWheels && leftWheels == other.leftWheels &&
        accessories.SetEquals(other.accessories);

      public override bool Equals(object obj) =>
        !ReferenceEquals(null, obj) && obj is PartModelsForSingleCar &&
        Equals((PartModelsForSingleCar) obj);

      public static bool operator ==(PartModelsForSingleCar left, PartModelsForSingleCar right) => left.Equals(right);
      public static bool operator !=(PartModelsForSingleCar left, PartModelsForSingleCar right) => !left.Equals(right);

      public PartModelsForSingleCar(
        CarPartModel<BodyPartBinding> body,
        Option<CarPartModel<WheelPartBinding>> rightWheels,
        Option<CarPartModel<WheelPartBinding>> leftWheels,
        ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories
      ) {
        this.body = body;
        this.rightWheels = rightWheels;
        this.leftWheels = leftWheels;
        this.accessories = accessories;
      }
      public override string ToString() =>
        $"PartModelsForSingleCar(body: {body}, rightWheels: {rightWheels}, leftWheels: {leftWheels}, accessories: {accessories})";
      /// <summary>
      /// As in PartsForSingleCar, accessories add only their count so that hashing agrees with the
      /// set-content Equals.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          int hashCode = 0;
          hashCode = (hashCode * 397) ^ (body == null ? 0 : body.GetHashCode());
          hashCode = (hashCode * 397) ^ rightWheels.GetHashCode();
          hashCode = (hashCode * 397) ^ leftWheels.GetHashCode();
          hashCode = (hashCode * 397) ^ (accessories == null ? 0 : accessories.Count);
          return hashCode;
        }
      }
    }

    enum EditorTab { Body, LeftWheel, RightWheel, Accesories, Misc }
    #endregion
    #region spawning

    /// <summary>
    /// Pairs a deferred part spawn with a float ordering key for placing that part within the car.
    /// </summary>
    private struct OrderedSpawner : IEquatable<OrderedSpawner> {
      public readonly float orderInCar;
      public readonly SpawnPart spawnPart;

      public OrderedSpawner(
        float orderInCar,
        SpawnPart spawnPart
      ) {
        this.orderInCar = orderInCar;
        this.spawnPart = spawnPart;
      }
      public override string ToString() => "OrderedSpawner(orderInCar: " + orderInCar + ", spawnPart: " + spawnPart + ")";
      public override int GetHashCode() {
        unchecked {
          int hashCode = 0;
          hashCode = (hashCode * 397) ^ orderInCar.GetHashCode();
          hashCode = (hashCode * 397) ^ (spawnPart == null ? 0 : spawnPart.GetHashCode());
          return hashCode;
        }
      }
      public bool Equals(OrderedSpawner other) =>
        orderInCar.Equals(other.orderInCar) && spawnPart.Equals(other.spawnPart);
      public override bool Equals(object obj) =>
        !ReferenceEquals(null, obj) && obj is OrderedSpawner && Equals((OrderedSpawner) obj);
      public static bool operator ==(OrderedSpawner left, OrderedSpawner right) => left.Equals(right);
      public static bool operator !=(OrderedSpawner left, OrderedSpawner right) => !left.Equals(right);
    }

    /// <summary>
    /// Creates one part when invoked, so building a spawner instantiates nothing until it is
    /// called.
    /// </summary>
    delegate CarPartSprites SpawnPart();

    delegate IEnumerable<OrderedSpawner> SpawnersFor(CarSprites instance);

    /// <summary>
    /// The result of loading: applying it to a CarSprites instance spawns the loaded parts onto
    /// that instance, as spawnCarParts does.
    /// </summary>
    public delegate void SpawnCarParts(CarSprites spawnOn);
    #endregion
  }
}
