/*
 * Adds a RuntimeMovieClip at runtime and initialises it from the asset's library with a randomly
 * chosen skeleton, skin and animation.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class ManualCreation : MonoBehaviour {
        public MovieClipAsset asset;

        void Start() {
            var skeletons = asset.library.skeletons;
            var rand = new System.Random();

            // Random.Next excludes its upper bound, so a lookup of 3 entries gives ids 0 to 2.
            // Skin and anim counts come from the armature picked here.
            byte skeletonDataId = (byte)rand.Next(0, skeletons.lookup.Count);
            byte skinDataId = (byte)rand.Next(0, skeletons.armatures[skeletonDataId].skinLookup.Count);
            byte animDataId = (byte)rand.Next(0, skeletons.armatures[skeletonDataId].animLookup.Count);

            var mc = gameObject.AddComponent<RuntimeMovieClip>();
            
            mc.Init(
                asset.library,
                skeletonDataId,
                skinDataId,
                animDataId,
                0,
                false,
                true,
                false
            );
        }
    }
}
