/*
 * Computes a camera position each frame for a chase toward a moving Transform or a fixed point,
 * followed by a timed glide back to the player's camera position. chase enters Chasing, resetChase
 * switches to Returning, and getCameraPos moves the state back to None once the return finishes.
 * getCameraPos must be called every frame because it advances both the smoothing velocity and the
 * return timer.
 */
using System;
using Assets;
using Assets.Code;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.MiniScripts.CodeEvents {
    public class CameraChaseController {

        public enum ChaseState : byte {
            None,
            Chasing,
            Returning
        }
        
        public ChaseState state { get; private set; } = ChaseState.None;

        private Either<Transform, Vector3> target;
        private float chaseDuration ;
        private float zoom;
        private float resetDuration;
        private float resetProgressTime;
        private Vector3 resetStartPos;    
        private Vector3 cameraChaseVelocity = Vector3.zero;
        public void chase(Either<Transform, Vector3> target, float chaseDuration, float zoom) {
            this.chaseDuration = chaseDuration;
            this.target = target;
            this.zoom = zoom;
        
            state = ChaseState.Chasing;
        }

        public void resetChase(float duration, Vector3 resetStartPos) {
            // Ignored unless chasing, so a repeated reset cannot restart a return already in
            // progress.
            if (state != ChaseState.Chasing) return;
            this.resetStartPos = resetStartPos;
            resetDuration = duration;

            resetProgressTime  = 0;

            state = ChaseState.Returning;
            // Clearing the velocity lets the next chase's SmoothDamp start from rest.
            cameraChaseVelocity = Vector3.zero;
        }
        
        public Vector3 getCameraPos(Vector3 currentCameraPos, Vector3 playerCamPos, float deltaTime) {
            // In state None the returned position stays Vector3.zero.
            var cameraPos = Vector3.zero;
            if (state == ChaseState.Chasing) {
                var targetPos = target.fold(t => t.position, a => a);
                
                var zoomedPos = targetPos.withZ(zoom);
                
                // chaseDuration serves as SmoothDamp's smoothing time, and speed is uncapped.
                cameraPos = Vector3.SmoothDamp(currentCameraPos, zoomedPos, ref cameraChaseVelocity,
                    chaseDuration, Mathf.Infinity, deltaTime);
            }
            else if (state == ChaseState.Returning) {
                resetProgressTime += deltaTime;
                // With resetDuration 0.5, after 0.25 s progress is 0.5, halfway; Lerp clamps
                // values above 1, so the last frame lands exactly on playerCamPos.
                var progress = resetProgressTime / resetDuration;
                cameraPos = Vector3.Lerp(resetStartPos, playerCamPos, progress);
                if (progress >= 1) {
                    state = ChaseState.None;
                }
            }

            return cameraPos;
        }
    }
}
