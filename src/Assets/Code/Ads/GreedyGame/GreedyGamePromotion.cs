/*
 * Holds a country-targeted promotion as a Unity asset: a country code, optional video offer data,
 * optional promotional car data, a logo binding and non-empty texture arrays for billboards and
 * coins. Callers pass a player's country code to initFor, and only an exact match yields an Init.
 * That Init snapshots the texture arrays into immutable lists and forwards the other settings from
 * the asset. VideoData and PromoCarData are serializable value structs with field-by-field
 * equality and hashing, each held in a UnityOption subclass so it can be absent. The two trailing
 * classes let other code hold the asset as an optional serialized field or through a typed
 * resource reference.
 */
using System;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.UI;
using JetBrains.Annotations;
using com.tinylabproductions.TLPLib.validations;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Filesystem;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.ResourceReference;
using com.tinylabproductions.TLPLib.unity_serialization;
using com.tinylabproductions.TLPLib.Components;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  /// <summary>
  /// The asset menu's default file name reuses assetName, so newly created assets get the same name
  /// the constant exposes to other code.
  /// </summary>
  [CreateAssetMenu(fileName = assetName, menuName = "Greedy Game/Promotion")]
  public class GreedyGamePromotion : ScriptableObject {
    public const string assetName = "GreedyGamePromotion";

    /// <summary>
    /// Static readonly, so Unity never serializes it; the same five seconds applies to every
    /// instance, whatever the asset contains.
    /// </summary>
    [HideInInspector] public static readonly Duration PROMO_SCREEN_TIMEOUT = 5.seconds();

    /// <summary>
    /// Compared verbatim against the caller's code in initFor.
    /// </summary>
    [SerializeField, NotNull] string _targetCountryCode;

    /// <summary>
    /// The UnityOption wrapper lets the video offer be left out; videoDataOpt reads the wrapped
    /// value on each access.
    /// </summary>
    [SerializeField, NotNull] UnityOptionVideoData _videoData;
    [Serializable] class UnityOptionVideoData : UnityOption<VideoData> {}
    public Option<VideoData> videoDataOpt { get => _videoData.value; }
    [Serializable, PublicAPI] public struct VideoData : IEquatable<VideoData> {
      [SerializeField, Help(HelpType.Info, "Path to video file which will be baked into build.")]
      private string _filePath;
      [SerializeField] Url _onClickUrl;
      [SerializeField] Url[] _trackersBeforeWatch;
      [SerializeField] Url[] _trackersOnWatched;
      [SerializeField, NotNull] Texture2D _offerwallButtonTexture;
      
      /// <summary>
      /// Wraps the raw serialized string in a new PathStr on every read rather than storing one.
      /// </summary>
      public PathStr filePath => PathStr.a(_filePath);
      public Url onClickUrl => _onClickUrl;
      public Url[] trackersBeforeWatch => _trackersBeforeWatch;
      public Url[] trackersOnWatched => _trackersOnWatched;
      public Texture2D offerwallButtonTexture => _offerwallButtonTexture;

      public VideoData(
        string _filePath, Url _onClickUrl, Url[] _trackersBeforeWatch, Url[] _trackersOnWatched,
        Texture2D _offerwallButtonTexture
      ) {
        this._filePath = _filePath;
        this._onClickUrl = _onClickUrl;
        this._trackersBeforeWatch = _trackersBeforeWatch;
        this._trackersOnWatched = _trackersOnWatched;
        this._offerwallButtonTexture = _offerwallButtonTexture;
      }

      public override string ToString() =>
        $"{nameof(VideoData)}(" +
          $"{nameof(_filePath)}: {_filePath}, {nameof(_onClickUrl)}: {(string) _onClickUrl}, " +
          $"{nameof(_trackersBeforeWatch)}: {_trackersBeforeWatch}, {nameof(_trackersOnWatched)}: {_trackersOnWatched}, " +
          $"{nameof(_offerwallButtonTexture)}: {_offerwallButtonTexture}" +
        ")";

      /// <summary>
      /// Folds each field in with the multiplier 397 inside unchecked, so overflow wraps instead of
      /// throwing. The arrays contribute their default reference hash, which matches Equals below,
      /// where they are also compared by reference: two VideoData holding separate arrays with
      /// identical URLs are unequal.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          hashCode = (hashCode * 397) ^ (_filePath == null ? 0 : _filePath.GetHashCode());
          hashCode = (hashCode * 397) ^ _onClickUrl.GetHashCode();
          hashCode = (hashCode * 397) ^ (_trackersBeforeWatch == null ? 0 : _trackersBeforeWatch.GetHashCode());
          hashCode = (hashCode * 397) ^ (_trackersOnWatched == null ? 0 : _trackersOnWatched.GetHashCode());
          hashCode = (hashCode * 397) ^ (_offerwallButtonTexture == null ? 0 : _offerwallButtonTexture.GetHashCode());
          return hashCode;
        }
      }

      public bool Equals(VideoData other) =>
        string.Equals(_filePath, other._filePath) && _onClickUrl.Equals(other._onClickUrl) &&
        _trackersBeforeWatch.Equals(other._trackersBeforeWatch) && _trackersOnWatched.Equals(other._trackersOnWatched) &&
        _offerwallButtonTexture.Equals(other._offerwallButtonTexture);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is VideoData && Equals((VideoData) obj);
      }

      public static bool operator ==(VideoData left, VideoData right) => left.Equals(right);

      public static bool operator !=(VideoData left, VideoData right) => !left.Equals(right);
    }

    [SerializeField, NotNull] UnityOptionPromoCarData _promoCarData;
    [Serializable] class UnityOptionPromoCarData : UnityOption<PromoCarData> { }
    public Option<PromoCarData> promoCarDataOpt { get => _promoCarData.value; }
    [Serializable, PublicAPI] public struct PromoCarData : IEquatable<PromoCarData> {
      [SerializeField, NotNull] CarBinding _carBinding;
      [SerializeField, NotNull] UIClickForwarderPrefab _carUnlockPromoScreen;
      [SerializeField, NotNull] UIClickForwarderPrefab _carUnlockButton;
      
      public CarBinding carBinding => _carBinding;
      public UIClickForwarderPrefab carUnlockPromoScreen => _carUnlockPromoScreen;
      public UIClickForwarderPrefab carUnlockButton => _carUnlockButton;

      public PromoCarData(CarBinding _carBinding, UIClickForwarderPrefab _carUnlockPromoScreen, UIClickForwarderPrefab _carUnlockButton) {
        this._carBinding = _carBinding;
        this._carUnlockPromoScreen = _carUnlockPromoScreen;
        this._carUnlockButton = _carUnlockButton;
      }

      public override string ToString() {
        return $"{nameof(PromoCarData)}(" +
          $"{nameof(_carBinding)}: {_carBinding}, {nameof(_carUnlockPromoScreen)}: {_carUnlockPromoScreen}, {nameof(_carUnlockButton)}: {_carUnlockButton}" +
        ")";
      }

      public override int GetHashCode() {
        unchecked {
          // Uses the same 397 fold as VideoData, but seeds it with the car binding's hash instead
          // of zero.
          int hashCode = (_carBinding != null ? _carBinding.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (_carUnlockPromoScreen != null ? _carUnlockPromoScreen.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (_carUnlockButton != null ? _carUnlockButton.GetHashCode() : 0);
          return hashCode;
        }
      }

      public bool Equals(PromoCarData other) =>
        _carBinding.Equals(other._carBinding) && _carUnlockPromoScreen.Equals(other._carUnlockPromoScreen) &&
        _carUnlockButton.Equals(other._carUnlockButton);

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is PromoCarData && Equals((PromoCarData) obj);
      }

      public static bool operator ==(PromoCarData left, PromoCarData right) { return left.Equals(right); }

      public static bool operator !=(PromoCarData left, PromoCarData right) { return !left.Equals(right); }
    }

    [SerializeField, NotNull] LogoUIBinding logo;
    [SerializeField, NotNull, NonEmpty] Texture2D[] billboardTextures;
    [SerializeField, NotNull, NonEmpty] Texture2D[] coinTextures;

    /// <summary>
    /// Plain ordinal string equality, so case and spacing matter: with a target of "US", "US"
    /// yields Some(Init), while "us" or "US " yields None. Each match builds a fresh Init.
    /// </summary>
    public Option<Init> initFor(string countryCode) =>
      countryCode == _targetCountryCode
      ? new Init(this).some()
      : F.none<Init>();

    /// <summary>
    /// Per-country view handed out by initFor. The texture arrays are copied into immutable lists
    /// once in the constructor, so later edits to the asset's arrays are not seen. The logo and
    /// both options, by contrast, are read from the asset on every access.
    /// </summary>
    public class Init {
      private readonly GreedyGamePromotion binding;
      public LogoUIBinding logo => binding.logo;
      public Option<VideoData> videoDataOpt => binding.videoDataOpt;
      public Option<PromoCarData> promoCarDataOpt => binding.promoCarDataOpt;
      public readonly ImmutableList<Texture2D> billboardTextures;
      public readonly ImmutableList<Texture2D> coinTextures;

      public Init(GreedyGamePromotion binding) {
        this.binding = binding;
        billboardTextures = binding.billboardTextures.ToImmutableList();
        coinTextures = binding.coinTextures.ToImmutableList();
      }
    }

    public string targetCountryCode => _targetCountryCode;
  }

  /// <summary>
  /// Lets other serialized objects hold an optional promotion asset.
  /// </summary>
  [Serializable] public class UnityOptionGGPromotion : UnityOption<GreedyGamePromotion> {}

  /// <summary>
  /// Fixes ResourceReference's generic argument to this asset type.
  /// </summary>
  public class GreedyGamePromotionReference : ResourceReference<GreedyGamePromotion> {}
}
