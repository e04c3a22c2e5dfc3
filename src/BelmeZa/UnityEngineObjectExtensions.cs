/*
 * Builds indented, multi-line text dumps of Unity objects for logs, and offers a Destroy that also
 * works outside play mode. Each public FullDescription wraps its type's private PartialDescription
 * in braces, with the contents one tab deeper than the closing brace. The descriptions recurse: a
 * GameObject describes its Transform and its components, and the Transform describes each child
 * GameObject in full. One call on a root object therefore dumps its whole hierarchy. Casts select
 * the base overload, so each level reuses the fields of the level below.
 */
using UnityEngine;

namespace BelmeZa
{
    public static class UnityEngineObjectExtensions
    {
        #region UnityEngine.Object EXTENSION METHODS
        public static string FullDescription(this UnityEngine.Object aObj, int aIndentLevel = 0)
        {
            // Unity's == also reports destroyed objects as null, so those print as
            // {(UnityEngine.Object) null}.
            if (aObj == null) return string.Format("{{({0}) null}}", typeof(UnityEngine.Object));
            // At level 0 the fields come out one tab deep and the closing brace sits at column
            // zero.
            return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), aObj.PartialDescription(aIndentLevel + 1));
        }

        static string PartialDescription(this UnityEngine.Object aObj, int aIndentLevel = 0)
        {
            if (aObj == null) return string.Format("({0}) null", typeof(UnityEngine.Object));
            // The instance ID appears in decimal and as eight hex digits, so -1234 prints as -1234
            // (0xFFFFFB2E).
            return string.Format("{0}name: \"{1}\",\n{0}type: {2},\n{0}instanceID: {3} (0x{3:X8}),\n{0}hideFlags: {4}", Indentation(aIndentLevel), aObj.name, aObj.GetType(), aObj.GetInstanceID(), aObj.hideFlags);
        }
        #endregion

        #region GameObject EXTENSION METHODS
        public static string FullDescription(this GameObject aGmObj, int aIndentLevel = 0)
        {
            if (aGmObj == null) return string.Format("{{({0}) null}}", typeof(GameObject));
            return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), aGmObj.PartialDescription(aIndentLevel + 1));
        }

        static string PartialDescription(this GameObject aGmObj, int aIndentLevel = 0)
        {
            if (aGmObj == null) return string.Format("({0}) null", typeof(GameObject));

            Component[] cmps = aGmObj.GetComponents<Component>();
            string[] str_cmps;
            if (cmps != null)
            {
                str_cmps = new string[cmps.Length];
                // Each component is described one level deeper than the GameObject's fields. The
                // static type here is Component, so the Transform returned by GetComponents gets
                // only the basic Object fields in this list, while its full form appears under
                // transform.
                for (int i = 0; i < cmps.Length; i++) str_cmps[i] = cmps[i].FullDescription(aIndentLevel + 1);
            }
            else str_cmps = new string[0];

            // The cast selects the UnityEngine.Object overload; without it this method would call
            // itself. Indentation(1) after the {0} tabs puts the first component at aIndentLevel +
            // 1 tabs, matching the tabs the Join separator gives the rest. With no components,
            // Join yields an empty string.
            return string.Format("{1},\n{0}activeInHierarchy: {2},\n{0}activeSelf: {3},\n{0}isStatic:{4},\n{0}layer: {5},\n{0}tag: \"{6}\",\n{0}transform: {7}\n{0}Components: [\n{0}{8}\n{0}]", Indentation(aIndentLevel), ((UnityEngine.Object)aGmObj).PartialDescription(aIndentLevel), aGmObj.activeInHierarchy, aGmObj.activeSelf, aGmObj.isStatic, aGmObj.layer, aGmObj.tag, aGmObj.transform.FullDescription(aIndentLevel), Indentation(1) + string.Join(",\n" + Indentation(aIndentLevel + 1), str_cmps));
        }
        #endregion

        #region Component EXTENSION METHODS
        public static string FullDescription(this Component aCmp, int aIndentLevel = 0)
        {
            if (aCmp == null) return string.Format("{{({0}) null}}", typeof(Component));
            return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), aCmp.PartialDescription(aIndentLevel + 1));
        }

        static string PartialDescription(this Component aCmp, int aIndentLevel = 0)
        {
            if (aCmp == null) return string.Format("({0}) null", typeof(Component));
            // Components add no fields of their own; the cast picks the Object overload and avoids
            // self-recursion.
            return ((UnityEngine.Object)aCmp).PartialDescription(aIndentLevel);
        }
        #endregion

        #region Transform EXTENSION METHODS
        public static string FullDescription(this Transform aTrn, int aIndentLevel = 0)
        {
            if (aTrn == null) return string.Format("{{({0}) null}}", typeof(Transform));
            return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), aTrn.PartialDescription(aIndentLevel + 1));
        }

        static string PartialDescription(this Transform aTrn, int aIndentLevel = 0)
        {
            if (aTrn == null) return string.Format("({0}) null", typeof(Transform));

            string[] childrenStr = new string[aTrn.childCount];
            // Children are described as full GameObjects, and each one again lists its own
            // transform and children, so the nesting grows with the depth of the hierarchy.
            for (int i = 0; i < childrenStr.Length; i++) childrenStr[i] = aTrn.GetChild(i).gameObject.FullDescription(aIndentLevel + 1);

            return string.Format("{1},\n{0}localPosition: {3}; position: {4}\n{0}localEulerAngles: {5}; eulerAngles: {6}\n{0}localScale: {7}; lossyScale: {8}\n{0}Children: [\n{0}{2}\n{0}]", Indentation(aIndentLevel), ((Component)aTrn).PartialDescription(aIndentLevel), Indentation(1) + string.Join(",\n" + Indentation(aIndentLevel + 1), childrenStr), aTrn.localPosition, aTrn.position, aTrn.localEulerAngles, aTrn.eulerAngles, aTrn.localScale, aTrn.lossyScale);
        }
        #endregion

        /// <summary>
        /// Gets a string with the pertinent indentation.
        /// </summary>
        /// <param name="aLevel">Integer indicating the current indentation level.</param>
        static string Indentation(int aLevel)
        {
            // A level of 2 gives two tabs and 0 gives an empty string; a negative level makes the
            // string constructor throw.
            return new string('\t', aLevel);
        }

        #region UnityEngine.Object EXTENSION METHODS
        public static void Destroy(this UnityEngine.Object aObject)
        {
            // Object.Destroy cannot be used outside play mode, so edit-mode callers get
            // DestroyImmediate; in play mode destruction is deferred as usual.
            if (!Application.isPlaying) UnityEngine.Object.DestroyImmediate(aObject);
            else UnityEngine.Object.Destroy(aObject);
        }
        #endregion
    }
}
