/*
 * Tracks whether the player's car was sick on the previous check and, on each change, switches the
 * car's looping audio between a sick clip and its normal clip. Callers keep the struct and pass it
 * by ref to run, which takes car.materialChanged as the sick flag and calls nextState only when
 * that differs from the stored value, so transition sounds fire once per change. Cars without a
 * player car are skipped and keep their old state.
 */
using System;
using Assets.Code.Cars.assets;
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Utilities;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Logger;
using JetBrains.Annotations;

namespace Assets.Code.Screens.play {
  internal struct SickCarStateMachine : IEquatable<SickCarStateMachine> {
    public readonly bool carWasSick;

    /// <summary>
    /// Becoming sick forces pitch 1 and caps volume at the sick level while looping the sick clip;
    /// healing clears both overrides and restores the car's own clip. The one-shot sound plays
    /// whenever sounds are enabled, even if there is no audio player.
    /// </summary>
    SickCarStateMachine nextState(
      bool carIsSick,
      Option<CarAudioPlayer> maybeAudioPlayer,
      SickCarAudioData data
    ) {
      if (Log.d.isDebug()) Log.d.debug($"{GetType().Name} state transition: " + 
        $"{nameof(carWasSick)}={carWasSick}, {nameof(carIsSick)}={carIsSick}");
      if (carIsSick) {
        foreach (var audioPlayer in maybeAudioPlayer) {
          audioPlayer.forcedPitch = 1f.some();
          audioPlayer.forcedMaxVolume = data.sickVolume.some();
          audioPlayer.changeAudioClip(data.sickAudio, loop: true);
        }

        if (AudioSettings.soundsEnabled.value) data.gotSickSound.playIfSet();
      } else {
        foreach (var audioPlayer in maybeAudioPlayer) {
          audioPlayer.forcedPitch = audioPlayer.forcedMaxVolume = F.none<float>();
          audioPlayer.changeAudioClip(audioPlayer.data.audioClip, loop: true);
        }

        if (AudioSettings.soundsEnabled.value) data.healSound.playIfSet();
      }
      
      return new SickCarStateMachine(carIsSick);
    }

    public static void run(ref SickCarStateMachine state, BaseCar car, SickCarAudioData sickCarAudioData) {
      foreach (var playerCar in car.maybePlayerCar) {
        var isCarSick = car.materialChanged;
        if (state.carWasSick != isCarSick) {
          state = state.nextState(isCarSick, playerCar.maybeCarAudioPlayer, sickCarAudioData);
        }
      }
    }

    public SickCarStateMachine(bool carWasSick) {
      this.carWasSick = carWasSick;
    }

    [Pure] public override string ToString() => $"SickCarStateMachine(carWasSick: {carWasSick})";

    [Pure] public override int GetHashCode() {
      unchecked {
        // With a single field this reduces to (0 * 397) ^ the bool's hash, which is just the hash
        // of carWasSick.
        var hashCode = 0;                    hashCode = (hashCode * 397) ^ carWasSick.GetHashCode();
        return hashCode;
      }
    }

    [Pure] public bool Equals(SickCarStateMachine other) => carWasSick.Equals(other.carWasSick);
    
    /// <summary>
    /// Equality depends only on carWasSick, so two states are equal exactly when both hold the same
    /// flag.
    /// </summary>
    [Pure] public override bool Equals(object obj) { return obj != null ? obj is SickCarStateMachine && Equals((SickCarStateMachine) obj) : false; }

    [Pure] public static bool operator ==(SickCarStateMachine left, SickCarStateMachine right) => left.Equals(right);
    [Pure] public static bool operator !=(SickCarStateMachine left, SickCarStateMachine right) => !left.Equals(right);
  }
}
