/*
 * Keeps an on-screen log of the clip's events. Lifecycle events appear light blue and frame events
 * silver, each stamped with Time.frameCount. Only the newest count entries are drawn in a box.
 */
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    internal class MovieClipDebugEvents : MonoBehaviour {
        /// <summary>
        /// Rich-text line: {0} is the frame number right-aligned to 7 characters, {1} the event
        /// name and {2} its colour.
        /// </summary>
        const string fmt = @"<color=grey><size=10>{0,7}:</size></color> <color={2}>{1}</color>";
        /// <summary>
        /// Static, so it is built once and shared by every instance.
        /// </summary>
        static GUIStyle style;

        RuntimeMovieClip mc;
        IList<string> events = new List<string>();

        public uint count = 10;

        void Start() {
            mc = GetComponent<RuntimeMovieClip>();
            if (mc != null) {
                // Handler(string) returns a new closure for each name. These can't be unsubscribed
                // later by passing the same expression.
                mc.Created += Handler("Created");
                mc.Started += Handler("Started");
                mc.Completed += Handler("Completed");
                mc.LoopCompleted += Handler("LoopCompleted");
                // The method group binds to the two-argument overload, because FrameEvent passes
                // the event name.
                mc.FrameEvent += Handler;
            }
            if (style == null) {
                style = new GUIStyle("label") { richText = true };
            }
        }

        MovieClipSkeleton.EventHandler Handler(string name) {
            return _ => Event(name, "lightblue");
        }

        void Handler(MovieClipSkeleton sender, string name) {
            Event(name, "silver");
        }

        void Event(string name, string color) {
            events.Add(string.Format(fmt, Time.frameCount, name, color));
        }

        void OnGUI() {
            if (!enabled || mc == null) return;

            // Trimming happens at draw time. With count 10 and 13 entries, the first 3 are
            // skipped.
            if (events.Count > count) {
                events = events.Skip(events.Count - (int)count).ToList();
            }

            GUILayout.BeginVertical("box");
            foreach (var e in events) {
                GUILayout.Label(e, style);
            }
            GUILayout.EndVertical();
        }
    }
}
