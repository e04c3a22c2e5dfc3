/*
 * Runs through the RuntimeMovieClip API in groups: playback control, display settings, timing
 * status, identifiers and the shared library. Start caches the clip, so the other methods are only
 * valid after Start has run. Nothing in this class calls them.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class BasicOperations : MonoBehaviour {
        RuntimeMovieClip mc;

        void Start() {
            mc = GetComponent<RuntimeMovieClip>();
        }

        void Playback() {
            mc.GotoAndPlay("my-anim");
            mc.GotoAndStop("my-anim", 0);
            mc.Play();
            mc.Stop();
            mc.NextAnim();
            mc.PrevAnim();
        }

        void Settings() {
            var flipY = mc.flipY;
            var timeScale = mc.timeScale;
            var updateWhenOffscreen = mc.updateWhenOffscreen;
            var shaderId = mc.shaderId;
        }

        void Status() {
            // The cast to float comes before the division so that it is not an integer division.
            // For example, 1500 of 3000 ms gives 0.5 rather than 0.
            int currentTimeMilSec = mc.currentTimeMilSec;
            int totalTimeMilSec = mc.totalTimeMilSec;
            float progress = (float)currentTimeMilSec / totalTimeMilSec;
            var playTimes = mc.playTimes;
            var totalPlayTimes = mc.totalPlayTimes;
            var originalTimeScale = mc.originalTimeScale;
            var isTimeScaleLocked = mc.isTimeScaleLocked;

            mc.ResetTimeScale();
        }

        void Information() {
            var skeletonId = mc.skeletonId;
            var skeletonDataId = mc.skeletonDataId;
            var skinDataId = mc.skinDataId;
            var animDataId = mc.animDataId;
            var featureDataMask = mc.featureDataMask;
        }

        void Library() {
            var library = mc.library;
            var libraryId = mc.libraryId;
        }
    }
}
