/*
 * Swaps a car's looping audio between a sick clip and its normal clip whenever car.materialChanged
 * flips, and plays a one-shot got-sick or heal sound at each flip. Update finds the flip by
 * comparing the flag with previousState. While the car is sick, the volume stays at sickVolume
 * times volumeMultiplier.
 */
using Assets.modules.module_sounds;
using UnityEngine;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

namespace Assets.Code {
    public class CarAudioWithSick : CarAudio {
        public float sickVolume = 1;
        public AudioClip sickAudio;
        public SoundInfo healSound;
        public SoundInfo gotSickSound;
        
        private bool previousState;
        
        public override void Update() {
            if (car == null) return;
            if (car.materialChanged) {
                // Pitch reset and clip swap happen only on the frame the car becomes sick, not on
                // every sick frame.
                if (!previousState) {
                    audio.pitch = 1;
                    changeClipAndPlaySound(sickAudio, gotSickSound);
                }
                audio.volume = sickVolume * volumeMultiplier;
            }
            else {
                if (previousState) 
                    changeClipAndPlaySound(audioClip, healSound);
                recalculateVolume();
            }
            // Storing the flag after handling it makes each transition fire its sound once instead
            // of swapping the clip every frame.
            previousState = car.materialChanged;
        }
        private void changeClipAndPlaySound(AudioClip audioClip, SoundInfo sound) {
            changeAudioClip(audioClip);
            // Only the one-shot sound is gated by the global sounds setting; the clip change
            // happens regardless.
            if(AudioSettings.soundsEnabled.value)
                sound.playIfSet();
        }
    }
}
