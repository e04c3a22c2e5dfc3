/*
 * Attribute that carries the names of an in, a loop and an out clip, plus a flag marking clips
 * that loop forever; GetAnimationList flattens the names into one ordered list.
 */
using System;
using System.Collections.Generic;

namespace SkinAnimations {
    public class AnimationAttribute : Attribute {
        public readonly string InName;
        public readonly string LoopName;
        public readonly string OutName;

        public bool IsInfiniteLoop;

        public AnimationAttribute(
            string inName, string loopName, string outName, bool reverseOutAnimation = false) {
            InName = inName;
            LoopName = loopName;
            OutName = outName;

            // The enum rows name this flag reverseOutAnimation; it marks the clips that loop forever.
            IsInfiniteLoop = reverseOutAnimation;
        }

        /// <summary>
        /// Reuses the caller's buffer: it is cleared first, then each non-empty name is appended in
        /// in, loop, out order, so a row with only a loop name yields a one-item list. The same
        /// list object is returned.
        /// </summary>
        public List<string> GetAnimationList(List<string> aBuffer) {
            aBuffer.Clear();

            if (!string.IsNullOrEmpty(InName)) {
                aBuffer.Add(InName);
            }

            if (!string.IsNullOrEmpty(LoopName)) {
                aBuffer.Add(LoopName);
            }

            if (!string.IsNullOrEmpty(OutName)) {
                aBuffer.Add(OutName);
            }

            return aBuffer;
        }
    }
}
