/*
 * Attribute carrying a reference string, an optional sprite name and two flags; by default the
 * flags are true and the sprite name is empty.
 */
namespace com.garrarel.conman.doober
{
    using System;

    public class DooberAttribute : Attribute
    {
        public readonly string ReferenceString;
        public readonly string SpriteName;
        public readonly bool IsUsingDefaultHudDoober;
        public readonly bool IsMergeable;

        public DooberAttribute(string aReferenceString, string aSpriteName = "", bool aIsUsingDefaultHudDoober = true, bool aIsMergeable = true)
        {
            ReferenceString = aReferenceString;
            SpriteName = aSpriteName;
            IsUsingDefaultHudDoober = aIsUsingDefaultHudDoober;
            IsMergeable = aIsMergeable;
        }
        
        /// <summary>
        /// True only when a non-empty sprite name was supplied.
        /// </summary>
        public bool IsUsingDefaultDoober => !string.IsNullOrEmpty(SpriteName);
    }
}
