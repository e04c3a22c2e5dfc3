/*
 * Holds a serializable pairing of a tag name with a distance, plus a removal flag and a string
 * array.
 */
using System;
using UnityEngine;

[Serializable]
    public class SimpleRpgCameraSelectionTag
    {
        #region SERIALIZED PROPERTIES
        public string TagName = string.Empty;
        public float Distance;
        public bool ToBeRemovedFromList;
        public string[] nonUsedTags;
        #endregion


        #region CONSTRUCTORS
        /// <summary>
        /// Starts nonUsedTags as an empty array, so code iterating it meets no null after
        /// construction.
        /// </summary>
        public SimpleRpgCameraSelectionTag()
        {
            nonUsedTags = new string[0];
        }

        /// <summary>
        /// Chains to the parameterless constructor before assigning the name and the distance.
        /// </summary>
        public SimpleRpgCameraSelectionTag(string aName, float aDistance, string[] nonUsedTags) : this()
        {
            TagName = aName;
            Distance = aDistance;
        }
        #endregion
    }
