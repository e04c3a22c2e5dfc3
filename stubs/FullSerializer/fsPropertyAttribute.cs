// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;

namespace FullSerializer
{
    /// <summary>
    /// Marks a field or property as serialized, under the given JSON key (its own name when none is
    /// given). Marked members are serialized even when they are not public.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
        public string Name;

        public fsPropertyAttribute() : this(string.Empty) { }

        public fsPropertyAttribute(string aName)
        {
            Name = aName;
        }
    }
}
