/*
 * Draws scene-view gizmos for the clip's bones during play mode. Each bone gets a sphere, and a
 * line goes to its parent. The bone at the selectedIndex set by MovieClipDebugInfo is drawn green
 * and larger. Start registers this component with MovieClipDebugInfo so that the selection reaches
 * it.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class MovieClipShowBonesDebug : MonoBehaviour {
        RuntimeMovieClip mc;
        /// <summary>
        /// World positions from the first loop, reused by the second loop to draw each bone's line
        /// to its parent.
        /// </summary>
        readonly Vector3[] pos = new Vector3[256];
        
        internal int selectedIndex = -1;

        void Start() {
            mc = GetComponent<RuntimeMovieClip>();
            var dbgInfo = GetComponent<MovieClipDebugInfo>();
            if (dbgInfo != null) {
                dbgInfo.debug = this;
            }
        }

        void OnDrawGizmos() {
            if (!Application.isPlaying || !enabled)
                return;

            var bones = SmartSingleton<MovieClipSystem>.instance.GetBones(mc.skeletonId);

            for (int p = 0; p < bones.Length; ++p) {
                Gizmos.color = selectedIndex == p ? Color.green : Color.red;
                // Y is negated and both axes divided by 100 to get local units. A bone at (250,
                // -100) maps to (2.5, 1.0).
                var t = new Vector3(bones[p].globalTransformBone.x, -bones[p].globalTransformBone.y);
                t.x = t.x / 100;
                t.y = t.y / 100;

                pos[p] = transform.TransformPoint(t);
                Gizmos.DrawSphere(pos[p], selectedIndex == p ? 0.15f : 0.075f);
            }

            for (int p = 0; p < bones.Length; ++p) {
                var pId = bones[p].parentId;

                // A parentId of byte.MaxValue marks a bone with no parent, so no line is drawn.
                if (pId != byte.MaxValue) {
                    Gizmos.color = selectedIndex == p ? Color.green : Color.blue;
                    Gizmos.DrawLine(pos[p], pos[pId]);
                }
            }
        }
    }
}
