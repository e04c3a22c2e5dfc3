namespace BelmeZa
{
    using System.Text;
    using UnityEngine;

    /// <summary>
    /// Then storage contains cached sprite 
    /// with each possible combinaison for Flip options
    /// </summary>
    internal interface ICacheSpriteHandleStorage
    {
        void Add(AbstractAtlasMakerCacheHandle<Sprite> aHandle);
        /// <summary>
        /// Returns null when no variant matching the given options has been added.
        /// </summary>
        AbstractAtlasMakerCacheHandle<Sprite> Find(bool aHorizontalFlip, bool aVerticalFlip, Vector2 aPivotOverride);
        void ReleaseAll();
        void DebugPrintInfos(StringBuilder aStringBuilder);
    }
}
