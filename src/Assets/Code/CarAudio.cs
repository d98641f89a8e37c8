/*
 * Plays a looping engine sound for one car, with a pitch that rises with the car's speed while it
 * goes forward and a volume that drops to zero when sounds are disabled. Optionally, the volume
 * fades in and out depending on whether the wheels touch anything. init must run first: it stores
 * the car, adds and configures an AudioSource, listens to the sounds-enabled setting, schedules
 * the loop and plays the start sound. fixedUpdate records the forward flag, which Update reads
 * each frame through recalculateVolume.
 */
using Assets.modules.module_sounds;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

/**
   Class to manage audio, which can differ between different cars.
*/
namespace Assets.Code {
  public class CarAudio : MonoBehaviour, IMB_Update {
    public SoundInfo startEngine;
    public AudioClip audioClip;
    public float     volume          = 1f;
    public float     audioDelay;
    public float     initialPitch    = 0.8f;
    public float     speedPitch      = 0.05f;
    public float     maxPitch        = 3f;
    public bool      onlyOnTouch;
    public float     touchFadeSpeed = 1f;

    protected BaseCar   car;

    protected AudioSource audio;
    private bool         goForward;
    protected float      volumeMultiplier = 1f;

    /// <summary>
    /// Until this runs, car is null and recalculateVolume returns early, so Update is harmless
    /// before init.
    /// </summary>
    public void init(BaseCar car, AudioMixerGroup carAudioGroup) {
      this.car = car;
      audio    = gameObject.AddComponent<AudioSource>();

      audio.clip         = audioClip;
      audio.loop         = true;
      audio.volume       = volume * volumeMultiplier;
      audio.outputAudioMixerGroup = carAudioGroup;

      AudioSettings.soundsEnabled.subscribe(gameObject, 
        enabled => {
          // Only the stored multiplier changes here; the AudioSource picks it up on the next
          // recalculateVolume.
          volumeMultiplier = enabled ? 1 : 0;
        }
      );

      audio.PlayScheduled(UnityEngine.AudioSettings.dspTime + audioDelay);
      if (AudioSettings.soundsEnabled.value && startEngine) startEngine.play(carAudioGroup);
    }


    public void fixedUpdate(bool goForward) {
      this.goForward = goForward;
    }

    public virtual void Update() {
      recalculateVolume();
    }

    protected void recalculateVolume() {
      if (car == null) return;
      var velocity = car.body.velocity.magnitude;
      // With initialPitch 0.8, speedPitch 0.05 and speed 20, pitch is 0.8 + 1.0 = 1.8, or 0.8 when
      // not going forward; the maxPitch of 3 is reached at speed 44.
      audio.pitch           = initialPitch + (goForward ? velocity * speedPitch : 0);
      if (audio.pitch > maxPitch) audio.pitch = maxPitch;

      var carWithWheels = car as BaseCarWithWheels;
      if (onlyOnTouch && carWithWheels != null) {
        float newVolume = 0;

        if (carWithWheels.leftWheel.IsTouchingLayers() || carWithWheels.rightWheel.IsTouchingLayers()) {
          newVolume = volume;
        }

        // Each frame the volume moves part of the way toward the full volume while either wheel
        // touches a layer, and toward 0 otherwise; the multiplier forces 0 when sound is off.
        audio.volume = volumeMultiplier * Mathf.Lerp(audio.volume, newVolume, Time.deltaTime * touchFadeSpeed);
      }
      else {
        audio.volume = volume * volumeMultiplier;
      }
    }

    public void changeAudioClip(AudioClip clip, bool forceRestart = true) {
      var currentClip = audio.clip;
      audio.clip = clip;

      // The clip restarts when it differs from the current one or when forceRestart is set; the
      // same clip without forcing keeps playing.
      if (currentClip != clip | forceRestart) audio.Play();
      recalculateVolume();
    }
  }
}
