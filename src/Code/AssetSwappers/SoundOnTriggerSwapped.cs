/*
 * Stores a sound that SwapBase picks from the level part's sound table. It plays the sound the
 * first time a collider on the Body layer enters this object's 2D trigger.
 */
using Assets.Code;
using Assets.modules.module_sounds;
using System.Collections.Generic;
using UnityEngine;

namespace Code.AssetSwappers {
    public class SoundOnTriggerSwapped : SwapBase<WorldBindingLevelPart.SoundInfoArray, SoundInfo> {
        /// <summary>
        /// Set on the first qualifying contact, so later entries play nothing, even from the same
        /// body.
        /// </summary>
        bool triggered = false;
        SoundInfo soundInfo;

        public void OnTriggerEnter2D(Collider2D collision) {
            if (triggered) return;
            if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body) {
                triggered = true;
                soundInfo.play(1.0f);
            }
        }

        protected override IDictionary<string, WorldBindingLevelPart.SoundInfoArray> extract(WorldBindingLevelPart lp) =>
          lp.assetSwapSoundInfo;

        protected override SoundInfo[] extract(WorldBindingLevelPart.SoundInfoArray arrayStruct) => arrayStruct.array;

        protected override void awake(SoundInfo element) {
            // Only stores the choice; playback waits for the trigger.
            soundInfo = element;
        }

        protected override string typeName => nameof(SoundOnTriggerSwapped);
    }
}
