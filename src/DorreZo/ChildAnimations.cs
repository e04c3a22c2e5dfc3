/*
 * Once the clip reports Created, looks up child skeletons of the RuntimeMovieClip by name, either
 * one at a time or as a group.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class ChildAnimations : MonoBehaviour {
        void Start() {
            GetComponent<RuntimeMovieClip>().Created += mc => {
                MovieClipSkeleton child;
                mc.TryFindChildSkeleton("my-child", out child);

                mc.FindChildSkeleton("my-child");

                mc.FindChildSkeletons("hello");
                
                mc.GetComponents<MovieClipSkeleton>();
            };
        }
    }
}
