using UnityEngine;

namespace BelmeZa.Extension.Unity
{
    /// <summary>Extension methods on the engine's objects.</summary>
    public static class UnityObjectExtension
    {
        /// <summary>True once the object has been destroyed (it then compares equal to null).</summary>
        public static bool IsDestroyedExt(this Object aObject)
        {
            return !ReferenceEquals(aObject, null) && aObject == null;
        }

        public static void ChangeParentExt(this Transform aTransform, Transform aParent, bool aWorldPositionStays)
        {
            aTransform.SetParent(aParent, aWorldPositionStays);
        }

        public static void SetLayerOnChildrenExt(this GameObject aGameObject, int aLayer, bool aIncludeInactive)
        {
            foreach (Transform t in aGameObject.GetComponentsInChildren<Transform>(aIncludeInactive)) t.gameObject.layer = aLayer;
        }

        /// <summary>The colour as a rich-text tag value: #RRGGBBAA.</summary>
        public static string ToColorTagExt(this Color aColor)
        {
            Color32 c = aColor;
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
