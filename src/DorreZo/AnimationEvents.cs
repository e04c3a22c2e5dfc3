/*
 * Hooks the lifecycle events of the RuntimeMovieClip on the same GameObject and writes one log
 * line per event, with this component as the log context.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class AnimationEvents : MonoBehaviour {
        void Start() {
            // GetComponent gives null when no RuntimeMovieClip is attached, and the subscriptions
            // below would then throw.
            var mc = GetComponent<RuntimeMovieClip>();

            mc.Created += OnCreated;
            mc.Started += OnStarted;
            mc.Completed += OnCompleted;
            mc.LoopCompleted += OnLoopCompleted;
        }

        void OnCreated(MovieClipSkeleton mc) {
            Debug.Log("OnCreated", this);
        }

        void OnStarted(MovieClipSkeleton mc) {
            Debug.Log("OnStarted", this);
        }

        void OnCompleted(MovieClipSkeleton mc) {
            Debug.Log("OnCompleted", this);
        }

        void OnLoopCompleted(MovieClipSkeleton mc) {
            Debug.Log("OnLoopCompleted", this);
        }

        public void OnFrameEvent(MovieClipSkeleton mc, string eventName) {
            Debug.Log("OnFrameEvent", this);
        }
    }
}
