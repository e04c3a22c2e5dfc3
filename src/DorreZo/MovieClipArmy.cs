/*
 * Spawns count RuntimeMovieClips with random skin, animation, speed and position, and chains a new
 * random animation whenever one finishes or loops. Update moves this object from the keyboard. If
 * autoPlay is set, it also drifts left.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public sealed class MovieClipArmy : MonoBehaviour {
        public MovieClipAsset asset;
        public uint count = 1000u;
        /// <summary>
        /// One generator shared by Start and PlayNext.
        /// </summary>
        System.Random rand;
        public bool autoPlay;
        public byte skeletonId;
        int numSkins;
        int numAnims;

        void Start() {
            // Only this object is moved. The spawned objects are created as separate GameObjects
            // and keep their own world positions.
            transform.position = new Vector3(50, 0, -30);

            // Skins and anims are counted from the armature that skeletonId picks;
            // other skeletons may have a different count.
            numSkins = asset.library.skeletons.armatures[skeletonId].skins.Length;
            numAnims = asset.library.skeletons.armatures[skeletonId].anims.Length;

            rand = new System.Random();

            for (int i = 0; i < count; ++i) {
                var obj = new GameObject();
                var mc = obj.AddComponent<RuntimeMovieClip>();

                // Skin and anim indices are drawn in [0, numSkins) and [0, numAnims) of the
                // armature that skeletonId picks.
                mc.Init(asset.library, skeletonId, (byte)rand.Next(numSkins), (byte)rand.Next(numAnims), autoDestroy: false);
                
                // UnityEngine.Random.value lies in [0, 1], so clips play at between 0 and 2 times
                // normal speed.
                mc.timeScale = UnityEngine.Random.value * 2.0f;
                // PlayNext handles both a finished loop and a full completion. This keeps every
                // clip switching to a fresh random animation.
                mc.LoopCompleted += PlayNext;
                mc.Completed += PlayNext;
                mc.FrameEvent += LogEvent;

                // Positions are spread over x in [-50, 50], y in [-10, 10] and z in [-25, 25].
                obj.transform.position = new Vector3(
                    UnityEngine.Random.value * 100 - 50,
                    UnityEngine.Random.value * 20 - 10,
                    UnityEngine.Random.value * 50 - 25);
            }
        }

        void PlayNext(MovieClipSkeleton mc) {
            mc.GotoAndPlay((byte)rand.Next(numAnims));
        }

        void LogEvent(MovieClipSkeleton mc, string eventName) {
        }

        void Update() {
            // Moves 5 units per second, or 50 while LeftShift is held. Each block below adds its
            // own step, so autoPlay plus Left moves twice as fast.
            var move = Time.deltaTime * 5;

            // Shift raises the step tenfold, for example 0.02 s × 5 = 0.1, which becomes 1.0.
            if (Input.GetKey(KeyCode.LeftShift)) {
                move *= 10;
            }

            if (autoPlay) {
                transform.position = new Vector3(
                    transform.position.x - move,
                    transform.position.y,
                    transform.position.z);
            }

            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y + move,
                    transform.position.z);
            }

            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) {
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y - move,
                    transform.position.z);
            }

            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) {
                transform.position = new Vector3(
                    transform.position.x - move,
                    transform.position.y,
                    transform.position.z);
            }

            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
                transform.position = new Vector3(
                    transform.position.x + move,
                    transform.position.y,
                    transform.position.z);
            }

            if (Input.GetKey(KeyCode.PageUp) || Input.GetKey(KeyCode.Q)) {
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y,
                    transform.position.z + move);
            }

            if (Input.GetKey(KeyCode.PageDown) || Input.GetKey(KeyCode.E)) {
                transform.position = new Vector3(
                    transform.position.x,
                    transform.position.y,
                    transform.position.z - move);
            }
        }
    }
}
