/*
 * Draws an IMGUI table with one row per slot, showing timeline, display, colour and bone flags of
 * the clip on this object. It tracks a hovered or click-locked row as selection. The selection and
 * the table width are shared with a hidden MovieClipDebugInfoPanel, which draws the selected
 * slot's details to the right. The selection is also passed to MovieClipShowBonesDebug to
 * highlight that bone. Unity calls OnGUI several times per frame, so mouse and hover state is
 * gathered across passes and acted on in the Repaint pass.
 */
using System.Linq;
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public sealed class MovieClipDebugInfo : MonoBehaviour {
        /// <summary>
        /// Rows whose bone flags share any bit with this mask are drawn grey instead of white.
        /// </summary>
        const int disabledFlags = 0x600;

        /// <summary>
        /// Static styles are shared by all instances and by MovieClipDebugInfoPanel, which uses
        /// style for its labels.
        /// </summary>
        internal static GUIStyle colorStyle;
        internal static GUIStyle style;

        MovieClipDebugInfoPanel panel;
        /// <summary>
        /// Assigned in Start, or by MovieClipShowBonesDebug.Start when that runs.
        /// </summary>
        internal MovieClipShowBonesDebug debug;

        internal RuntimeMovieClip mc;
        /// <summary>
        /// Slot row index, or -1 for none.
        /// </summary>
        internal int selection;
        /// <summary>
        /// True after a click on a hovered row. While set, hovering does not move the selection.
        /// The next click clears it.
        /// </summary>
        bool lockSelection;
        /// <summary>
        /// Set by a left MouseUp event and read and cleared in a later Repaint pass of the same
        /// frame, because IMGUI handles input and repaint in separate OnGUI calls.
        /// </summary>
        bool clicked;
        /// <summary>
        /// DrawColor records a hovered swatch here during Repaint. OnGUI draws the tooltip last, so
        /// it sits on top, then resets the flag.
        /// </summary>
        bool colorHovered;
        string colorTooltip;
        Rect colorPosition;

        Vector2 scrollPosition;

        public bool showBoneInfo = true;
        public uint padding = 300;
        /// <summary>
        /// Width of the table box from the last Repaint, used by the panel as its x offset.
        /// </summary>
        internal float width;

        void OnDestroy() {
            Destroy(panel);
        }

        void OnDisable() {
            panel.enabled = false;
        }

        /// <summary>
        /// The panel follows showBoneInfo while this component is enabled and is hidden when it is
        /// disabled.
        /// </summary>
        void OnEnable() {
            panel.enabled = showBoneInfo;
        }

        void Update() {
            panel.enabled = showBoneInfo;
        }

        /// <summary>
        /// The panel is added in Awake so it exists before OnEnable runs. HideAndDontSave keeps it
        /// out of the hierarchy, the inspector and saved scenes.
        /// </summary>
        void Awake() {
            panel = gameObject.AddComponent<MovieClipDebugInfoPanel>().Init(this);
            panel.enabled = enabled;
            panel.hideFlags = HideFlags.HideAndDontSave;
        }

        void Start() {
            mc = GetComponent<RuntimeMovieClip>();
            debug = GetComponent<MovieClipShowBonesDebug>();

            if (style == null) {
                style = new GUIStyle
                {
                    font = Resources.Load<Font>("MovieClips/Courrier New"),
                    fontSize = 12,
                    fixedHeight = 12,
                    normal = { textColor = Color.white }
                };
            }

            if (colorStyle == null) {
                colorStyle = new GUIStyle("button")
                {
                    normal = { background = Texture2D.whiteTexture },
                    focused = { background = Texture2D.whiteTexture },
                    hover = { background = Texture2D.whiteTexture }
                };
            }
        }

        /// <summary>
        /// Reverse lookup by linear search over bone names. First throws InvalidOperationException
        /// if no bone has this index.
        /// </summary>
        internal static string BoneName(int index, System.Collections.Generic.IDictionary<string, byte> lookup) {
            return lookup.First(x => x.Value == index).Key;
        }

        internal static string VisualName(ref Slot slot) {
            // -1 means the slot currently shows nothing.
            if (slot.currentDisplay == -1) {
                return "<none>";
            }

            var ms = SmartSingleton<MovieClipSystem>.instance;
            var rid = slot.visuals[slot.currentDisplay].regionId;

            // A region id of ushort.MaxValue sends the name lookup to a movie clip, by the
            // visual's skeletonId, instead of an atlas region.
            if (rid == ushort.MaxValue) {
                return ms.GetMovieClip(slot.visuals[slot.currentDisplay].skeletonId).skeletonName;
            }

            var regions = slot.visuals[slot.currentDisplay].atlas.lookup;
            if (regions == null) {
                return "<no name>";
            }

            // Reverse lookup of the region name by id. First throws if the id is absent.
            return regions.First(x => x.Value == rid).Key;
        }

        void OnGUI() {
            if (mc == null || !mc.isCreated)
                return;

            // Only the left button counts as a click.
            if (Event.current.type == EventType.MouseUp && Event.current.button == 0) {
                clicked = true;
            }

            GUILayout.BeginVertical("box", GUILayout.MaxWidth(Screen.width - padding));

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            var ms = SmartSingleton<MovieClipSystem>.instance;
            var skel = ms.GetState(mc.skeletonId);
            var flags = ms.GetBoneFlags(mc.skeletonId);
            var slots = ms.GetSlots(mc.skeletonId);
            var timelines = ms.GetTimelines(mc.skeletonId);
            // Rows are matched to bone names by slot index, so slot i is named by the bone whose
            // lookup value is i.
            var lookup = mc.library.skeletons.armatures[mc.skeletonDataId].boneLookup;

            style.fontStyle = FontStyle.Normal;
            GUILayout.Label(string.Format("Total Time: {0}  Play Times: {1}  Progess: {2,-8:F5}  Flags: {3}", skel.totalTimeMilSec, skel.currentPlayTimes, skel.progress, ms.GetFlags(mc.skeletonId)), style);
            GUILayout.Label(string.Format("Frame Time Interval: ({0}, {1}]  Next Event Index: {2}", skel.previousTimeMilSec, skel.currentTimeMilSec, skel.nextEvent), style);

            style.fontStyle = FontStyle.Bold;
            GUILayout.Space(10);
            GUILayout.Label("Color  Bone Name                Frame Disp Scale Offset Total   Current Progress     Bone Flags", style);

            bool hovered = false;
            var oldColor = GUI.color;

            // Reads timelines[i] and flags[i] with the slot index, so these arrays must be at
            // least as long as slots.
            for (int i = 0; i < slots.Length; ++i) {
                var total = timelines[i].totalTimeMilSec;
                var current = timelines[i].currentTimeMilSec;

                // A negative current time is shown as 0.
                if (current < 0) {
                    current = 0;
                }

                style.fontStyle = selection == i ? FontStyle.Bold : FontStyle.Normal;
                style.normal.textColor = ((int)flags[i] & disabledFlags) == 0 ? Color.white : new Color(0.75f, 0.75f, 0.75f);
                // The leading 7 spaces leave room for the two colour swatches drawn over the row.
                // Progress is current / total, so 500 of 2000 gives 0.25. A total of 0 shows 0
                // instead of dividing.
                GUILayout.Label(string.Format("       {0,-24} {1,-5} {2,-4} {3,-5} {4,-6} {5,-7} {6,-7} {7,-12} {8,-10}", BoneName(i, lookup), timelines[i].currentFrameIndex, slots[i].currentDisplay, timelines[i].scale, timelines[i].offset, total, current, total == 0 ? 0 : (float)current / total, flags[i]), style);
                style.fontStyle = FontStyle.Normal;
                style.normal.textColor = Color.white;
                
                // GetLastRect only returns the row's real rectangle during Repaint, so swatches
                // and hit tests run only then.
                if (Event.current.type == EventType.Repaint) {
                    var last = GUILayoutUtility.GetLastRect();

                    var rc = last;
                    // Offset swatch at the row's left edge, multiplier swatch 22 pixels further
                    // right. Each one takes 20 of those pixels.
                    DrawColor(rc, slots[i].color.offset);
                    
                    rc.x += 22;
                    DrawColor(rc, slots[i].color.multiplier);

                    GUI.color = oldColor;

                    // Only the first matching row per pass is handled. Once hovered is set, later
                    // rows are skipped.
                    if (!hovered) {
                        var contains = last.Contains(Event.current.mousePosition);
                        if (!lockSelection) {
                            if (contains) {
                                // Hovering selects the row. If this pass also carries a click, the
                                // selection becomes locked.
                                lockSelection = clicked;
                                hovered = true;
                                selection = i;
                            }
                        }
                        else if (clicked) {
                            // While locked, any click clears both the lock and the selection, even
                            // outside the table.
                            lockSelection = false;
                            hovered = true;
                            selection = -1;
                        }
                    }
                }
            }

            GUILayout.EndScrollView();

            GUILayout.EndVertical();

            if (Event.current.type == EventType.Repaint) {
                // With no lock and no hovered row, the selection is cleared each repaint, so it
                // follows the mouse.
                if (!lockSelection && !hovered) {
                    selection = -1;
                }

                if (debug != null) {
                    debug.selectedIndex = selection;
                }

                // The click is consumed once Repaint has used it, so it does not carry into the
                // next frame.
                clicked = false;
                // After EndVertical, the last rect is the whole table box.
                width = GUILayoutUtility.GetLastRect().width;
            }

            if (colorHovered) {
                colorHovered = false;
                GUI.color = Color.white;
                GUI.Box(colorPosition, colorTooltip);
            }
        }

        /// <summary>
        /// Draws a 14×14 swatch of the RGB part and a 2-pixel bar 15 pixels to the right whose grey
        /// level shows w, from black at 0 to white at 1. The 20-pixel-wide area covering both acts
        /// as the hover target.
        /// </summary>
        void DrawColor(Rect rc, Vector4 color) {
            rc.width = 14;
            rc.height = 14;
            GUI.color = new Color(color.x, color.y, color.z);
            GUI.Box(rc, "", colorStyle);
            rc.x += 15;
            rc.width = 2;
            GUI.color = Color32.Lerp(Color.black, Color.white, color.w);
            GUI.Box(rc, "", colorStyle);
            rc.x -= 15;
            rc.width = 20;

            if (Event.current.type == EventType.Repaint)
            {
                // The tooltip is placed 14 pixels below the swatch, 200×22 in size, and shows the
                // full vector as text.
                if (rc.Contains(Event.current.mousePosition)) {
                    rc.y += 14;
                    colorHovered = true;
                    colorTooltip = color.ToString();
                    colorPosition = rc;
                    colorPosition.width = 200;
                    colorPosition.height = 22;
                    rc.y -= 14;
                }
            }
        }
    }
}
