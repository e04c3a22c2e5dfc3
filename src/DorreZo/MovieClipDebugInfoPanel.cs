/*
 * Draws details of the slot selected in MovieClipDebugInfo, shifted right by that table's width.
 * The details are name, visual, blend mode, vertex count, decomposed transform, raw matrix, pivot
 * and size. Its lifetime and enabled state are controlled by the owning MovieClipDebugInfo, and
 * Init must be called before the first OnGUI.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    internal class MovieClipDebugInfoPanel : MonoBehaviour {
        /// <summary>
        /// Label column padded to 10 characters, then three numbers, each 8 wide with three
        /// decimals.
        /// </summary>
        const string matrixFormat = "{0,-10} {1,8:0.000} {2,8:0.000} {3,8:0.000}";

        MovieClipDebugInfo info;

        public MovieClipDebugInfoPanel Init(MovieClipDebugInfo info) {
            this.info = info;
            return this;
        }

        void OnGUI() {
            // Returns early when no slot is selected (-1).
            if (!enabled || info.selection == -1 || info.mc == null || !info.mc.isCreated)
                return;

            // Shifts all later GUI drawing right by the table width. This puts the box beside the
            // table instead of over it.
            GUI.matrix = Matrix4x4.TRS(new Vector3(info.width, 0), Quaternion.identity, Vector3.one);

            GUILayout.BeginVertical("box");

            Draw(ref SmartSingleton<MovieClipSystem>.instance.GetSlots(info.mc.skeletonId)[info.selection]);

            GUILayout.EndVertical();
        }

        void Draw(ref Slot slot) {
            Transform2D trans;
            // Splits the global matrix into position, skew and scale for display. The raw matrix
            // is printed below as well.
            slot.globalTransformMatrix.ToTransform(out trans);

            var lookup = info.mc.library.skeletons.armatures[info.mc.skeletonDataId].boneLookup;
            Label("Name:      {0}", MovieClipDebugInfo.BoneName(info.selection, lookup));
            Label("Visual:    {0}", MovieClipDebugInfo.VisualName(ref slot));
            Separator();
            Label("Blending:  {0}", slot.blendMode);
            Label("Vertices:  {0}", slot.numVertices);
            Separator();

            Draw(ref trans);

            Draw("Matrix:", ref slot.globalTransformMatrix);
            Draw("Pivot:", ref slot.pivot);
            Separator();
            Label("Dimension: {0,4} {1,4}", slot.width, slot.height);
        }

        void Draw(ref Transform2D t) {
            Label("Position:  {0,8:0.000} {1,8:0.000}", t.x, t.y);
            Label("Rotation:  {0,8:0.000} {1,8:0.000}", t.skewX, t.skewY);
            Label("Scale:     {0,8:0.000} {1,8:0.000}", t.scaleX, t.scaleY);
        }

        void Draw(string label, ref Matrix3x2 mat) {
            // Printed as two rows, "a c tx" and "b d ty", matching a 2×3 affine matrix.
            Label(matrixFormat, label, mat.a, mat.c, mat.tx);
            Label(matrixFormat, "", mat.b, mat.d, mat.ty);
        }

        void Draw(string label, ref Vector2 vec) {
            Label(@"{0,-10} {1,8:0.000} {2,8:0.000}", label, vec.x, vec.y);
        }

        /// <summary>
        /// Uses the static style of MovieClipDebugInfo, which is built in its Start.
        /// </summary>
        static void Label(string format, params object[] args) {
            GUILayout.Label(string.Format(format, args), MovieClipDebugInfo.style);
        }

        static void Separator() {
            GUILayout.Space(5);
        }
    }
}
