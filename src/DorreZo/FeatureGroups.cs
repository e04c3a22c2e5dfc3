/*
 * Once created, enables features on the clip by name, then again through a bit mask built from the
 * armature's feature id lookup.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class FeatureGroups : MonoBehaviour {
        void Start() {
            GetComponent<RuntimeMovieClip>().Created += mc => {
                mc.SetFeatures("feature-a", "feature-d", "feature-f");

                var featureIds = mc.library.skeletons.armatures[mc.skeletonDataId].featLookup;
                int featMask = 0;

                // Each feature id is a bit position. If "feature-d" has id 3, then 1 << 3 sets bit
                // 8.
                featMask |= 1 << featureIds["feature-d"];
                featMask |= 1 << featureIds["feature-g"];

                mc.SetFeaturesMask(featMask);
            };
        }
    }
}
